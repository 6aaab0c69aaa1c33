using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;

namespace WelmeVio.Runtime.Remoting
{
	/// <summary>
	/// The remoting channels of this process.
	/// </summary>
	public static class RemotingConfigurationEx
	{
		private static IpcClientChannel clientChannel;

		/// <summary>
		/// Each registered server channel is served by its own listening thread.
		/// </summary>
		public static int ServerChannelThreadCount
		{
			get
			{
				int count = 0;
				foreach (IChannel channel in ChannelServices.RegisteredChannels)
					if (channel is IChannelReceiver)
						count++;
				return count;
			}
		}

		/// <summary>
		/// Registers the IPC client channel once per process; Mono refuses a second one.
		/// </summary>
		internal static void RegisterIpcClientChannel()
		{
			lock (typeof(RemotingConfigurationEx))
			{
				if (clientChannel != null)
					return;
				clientChannel = new IpcClientChannel();
				ChannelServices.RegisterChannel(clientChannel, false);
			}
		}

		/// <summary>
		/// Unregisters every channel this process registered.
		/// </summary>
		public static void CleanupChannels()
		{
			lock (typeof(RemotingConfigurationEx))
			{
				foreach (IChannel channel in ChannelServices.RegisteredChannels)
					ChannelServices.UnregisterChannel(channel);
				clientChannel = null;
			}
		}
	}
}
