using WelmeVio.Commands.Remoting;

namespace WelmeVio.Daemons.StandardLogging
{
	/// <summary>
	/// Sends log entries to the logging daemon through the invoker set here. EventLog uses it when
	/// UseServer is set.
	/// </summary>
	public static class StandardLoggingDaemonProxy
	{
		private static ICommandInvoker invoker;

		public static bool UseServer;

		public static void SetInstance(ICommandInvoker commandInvoker)
		{
			invoker = commandInvoker;
		}

		public static void Log(string level, string category, string message)
		{
			invoker.Invoke(new Command(typeof(StandardLoggingCommandDaemon).Name, "Log", level, category, message));
		}
	}
}
