using System;

namespace WelmeVio.Logging
{
	/// <summary>
	/// Logs to the EventLog under the category of the ILoggable that derives from it.
	/// </summary>
	[Serializable]
	public abstract class LoggingBase
	{
		private string Category { get { return ((ILoggable)this).LogCategory.Category; } }

		public void LogEvent(EventLevel level, string message)
		{
			EventLog.LogEvent(level, Category, message);
		}

		public void LogError(ErrorLevel level, string subCategory, string message)
		{
			EventLog.LogError(level, Category, subCategory, message);
		}

		public void LogError(ErrorLevel level, string subCategory, string message, Exception exception)
		{
			EventLog.LogError(level, Category, subCategory, message, exception);
		}

		public void LogDebug(string message)
		{
			EventLog.LogDebug(Category, message);
		}
	}
}
