using WelmeVio.Logging;

namespace WelmeVio.Daemons.StandardLogging
{
	/// <summary>
	/// Writes the log entries that processes send it to the log file under the data root.
	/// </summary>
	public class StandardLoggingCommandDaemon : CommandDaemon
	{
		public static StandardLoggingCommandDaemon CreateInstance()
		{
			return new StandardLoggingCommandDaemon();
		}

		public void Log(string level, string category, string message)
		{
			EventLog.WriteLocal(level, category, message);
		}
	}
}
