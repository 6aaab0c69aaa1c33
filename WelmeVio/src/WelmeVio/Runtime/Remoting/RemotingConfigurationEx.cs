using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels.Tcp;

namespace WelmeVio.Runtime.Remoting
{
	/// <summary>
	/// The remoting channels of this process.
	/// </summary>
	public static class RemotingConfigurationEx
	{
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
		/// Registers an IPC client channel unless one is registered, by this or by the runtime's
		/// default channels; Mono refuses a second one.
		/// </summary>
		internal static void RegisterIpcClientChannel()
		{
			lock (typeof(RemotingConfigurationEx))
			{
				foreach (IChannel channel in ChannelServices.RegisteredChannels)
					if (channel is IpcClientChannel)
						return;
				ChannelServices.RegisterChannel(new IpcClientChannel(), false);
			}
		}

		/// <summary>
		/// Unregisters every channel this process registered.
		/// </summary>
		internal static void RegisterTcpClientChannel()
		{
			lock (typeof(RemotingConfigurationEx))
			{
				foreach (IChannel channel in ChannelServices.RegisteredChannels)
					if (channel is TcpClientChannel)
						return;
				ChannelServices.RegisterChannel(new TcpClientChannel(), false);
			}
		}

		public static void CleanupChannels()
		{
			lock (typeof(RemotingConfigurationEx))
			{
				foreach (IChannel channel in ChannelServices.RegisteredChannels)
					ChannelServices.UnregisterChannel(channel);
			}
		}
	}
}
