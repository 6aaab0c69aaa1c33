using System;
using System.Diagnostics;
using System.IO;
using WelmeVio.Daemons.StandardLogging;

namespace WelmeVio.Logging
{
	/// <summary>
	/// The product's log. Entries go to the logging daemon when StandardLoggingDaemonProxy.UseServer
	/// is set, else to Logs\BackupAssist.log under the data root. AlternateLog writes
	/// Logs\AlternateLog.txt, the log of last resort when the daemon cannot be reached.
	/// </summary>
	public static class EventLog
	{
		public static void LogDebug(string category, string message)
		{
			Write(EventLevel.Debug.ToString(), category, message);
		}

		public static void LogDebug(string category, string subCategory, string message)
		{
			Write(EventLevel.Debug.ToString(), category + "/" + subCategory, message);
		}

		public static void LogError(ErrorLevel level, string category, string subCategory, string message)
		{
			Write("Error " + level, category + "/" + subCategory, message);
		}

		public static void LogError(ErrorLevel level, string category, string subCategory, string message, Exception exception)
		{
			// The exception's full text, stack trace included, follows on a new line.
			LogError(level, category, subCategory, message + Environment.NewLine + exception);
		}

		public static void LogEvent(EventLevel level, string category, string message)
		{
			Write(level.ToString(), category, message);
		}

		public static void AlternateLog(string source, string message)
		{
			Append("AlternateLog.txt", source, message);
		}

		private static void Write(string level, string category, string message)
		{
			if (!StandardLoggingDaemonProxy.UseServer)
			{
				WriteLocal(level, category, message);
				return;
			}
			try
			{
				StandardLoggingDaemonProxy.Log(level, category, message);
			}
			catch (Exception ex)
			{
				// When the daemon call fails the entry goes to AlternateLog with the reason, not
				// to BackupAssist.log, and its level is left out.
				AlternateLog(category, string.Format("{0} (logging daemon unreachable: {1})", message, ex.Message));
			}
		}

		/// <summary>
		/// Writes to the local file whatever UseServer says.
		/// </summary>
		internal static void WriteLocal(string level, string category, string message)
		{
			Append("BackupAssist.log", level + " " + category, message);
		}

		private static void Append(string fileName, string source, string message)
		{
			// Each line holds the time from DateTimeEx.Now to the second, the process id in
			// brackets, the source and the message.
			string line = string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}: {3}{4}", DateTimeEx.Now, Process.GetCurrentProcess().Id, source, message, Environment.NewLine);
			// The lock orders writers in this process only; other processes appending to the same
			// file are not held off.
			lock (typeof(EventLog))
			{
				File.AppendAllText(Path.Combine(ProductData.Folder("Logs"), fileName), line);
			}
		}
	}
}
