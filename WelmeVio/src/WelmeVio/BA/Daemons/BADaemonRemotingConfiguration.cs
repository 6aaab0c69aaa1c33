using WelmeVio.Runtime.Remoting;

namespace WelmeVio.BA.Daemons
{
	/// <summary>
	/// Remoting set-up of a client of the backup daemon; the same channel serves every daemon.
	/// </summary>
	public static class BADaemonRemotingConfiguration
	{
		public static void SetupRemotingAsClientWithChannels()
		{
			RemotingConfigurationEx.RegisterIpcClientChannel();
			RemotingConfigurationEx.RegisterTcpClientChannel();
		}
	}
}
