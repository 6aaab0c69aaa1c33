using WelmeVio.Runtime.Remoting;

namespace WelmeVio.Daemons
{
	/// <summary>
	/// Remoting set-up of a client of the service's daemons.
	/// </summary>
	public static class WelmeVioDaemonRemotingConfiguration
	{
		public static void SetupRemotingAsClientWithChannels()
		{
			RemotingConfigurationEx.RegisterIpcClientChannel();
		}
	}
}
