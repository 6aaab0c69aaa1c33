using WelmeVio.BA.Daemons.Core;
using WelmeVio.Commands.Remoting;

namespace WelmeVio.Runtime.Remoting
{
	/// <summary>
	/// Reaching the service of a machine over TCP.
	/// </summary>
	public class BARemoteTcpRemotingConfiguration
	{
		/// <summary>
		/// An invoker of the daemons of the server's service; "" is this machine's.
		/// </summary>
		public ICommandInvoker GetPreferredCommandInvoker(string server)
		{
			RemotingSettings.Read();
			return new BADaemonCommandInvoker(new TcpConnectionSpecification(server == "" ? "127.0.0.1" : server, RemotingSettings.TcpPort));
		}
	}
}
