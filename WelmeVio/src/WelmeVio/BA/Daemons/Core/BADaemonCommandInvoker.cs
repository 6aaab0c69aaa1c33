using WelmeVio.Commands.Remoting;

namespace WelmeVio.BA.Daemons.Core
{
	/// <summary>
	/// Sends commands to the service's backup daemon.
	/// </summary>
	public class BADaemonCommandInvoker : RemoteCommandInvoker
	{
		public BADaemonCommandInvoker(IRemoteConnectionSpecification connection)
			: base(connection, RetrieveServerInvoker)
		{
		}
	}
}
