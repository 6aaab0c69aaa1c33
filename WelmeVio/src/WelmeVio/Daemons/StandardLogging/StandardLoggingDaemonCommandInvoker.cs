using WelmeVio.Commands.Remoting;

namespace WelmeVio.Daemons.StandardLogging
{
	/// <summary>
	/// Sends logging commands to the service's logging daemon.
	/// </summary>
	public class StandardLoggingDaemonCommandInvoker : RemoteCommandInvoker
	{
		public StandardLoggingDaemonCommandInvoker(IpcConnectionSpecification connection)
			: base(connection, RetrieveServerInvoker)
		{
		}
	}
}
