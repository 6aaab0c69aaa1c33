using WelmeVio.Commands.Remoting;

namespace WelmeVio.Daemons.Settings
{
	/// <summary>
	/// Sends settings commands to the service's settings daemon.
	/// </summary>
	public class SettingsDaemonCommandInvoker : RemoteCommandInvoker
	{
		public SettingsDaemonCommandInvoker(IpcConnectionSpecification connection)
			: base(connection, RetrieveServerInvoker)
		{
		}
	}
}
