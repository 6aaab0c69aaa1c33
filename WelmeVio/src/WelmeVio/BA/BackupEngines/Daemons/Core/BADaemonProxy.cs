using WelmeVio.Commands.Remoting;

namespace WelmeVio.BA.BackupEngines.Daemons.Core
{
	/// <summary>
	/// The invoker through which backup engines reach the backup daemon.
	/// </summary>
	public static class BADaemonProxy
	{
		private static ICommandInvoker invoker;

		public static void SetInstance(ICommandInvoker commandInvoker)
		{
			invoker = commandInvoker;
		}
	}
}
