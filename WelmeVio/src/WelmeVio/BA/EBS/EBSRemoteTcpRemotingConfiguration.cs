using WelmeVio.Runtime.Remoting;

namespace WelmeVio.BA.EBS
{
	/// <summary>
	/// The TCP link between the console's add-in and the services it shows.
	/// </summary>
	public class EBSRemoteTcpRemotingConfiguration : BARemoteTcpRemotingConfiguration
	{
		public static readonly EBSRemoteTcpRemotingConfiguration Instance = new EBSRemoteTcpRemotingConfiguration();
	}
}
