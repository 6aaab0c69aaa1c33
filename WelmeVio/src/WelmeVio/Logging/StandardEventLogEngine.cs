using WelmeVio.Daemons.StandardLogging;

namespace WelmeVio.Logging
{
	/// <summary>
	/// The engine behind EventLog.
	/// </summary>
	public static class StandardEventLogEngine
	{
		/// <summary>
		/// The same switch as StandardLoggingDaemonProxy.UseServer.
		/// </summary>
		public static bool UseServer
		{
			get { return StandardLoggingDaemonProxy.UseServer; }
			set { StandardLoggingDaemonProxy.UseServer = value; }
		}
	}
}
