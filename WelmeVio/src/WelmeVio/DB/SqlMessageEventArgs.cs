using System;

namespace WelmeVio.DB
{
	public delegate void SqlMessageEventHandler(object sender, SqlMessageEventArgs args);

	/// <summary>
	/// A message the SQL server sent, e.g. "10 percent processed.".
	/// </summary>
	public class SqlMessageEventArgs : EventArgs
	{
		public readonly object Message;

		public SqlMessageEventArgs(object message)
		{
			Message = message;
		}
	}
}
