namespace SQLRestore
{
	/// <summary>
	/// How a backup or restore of one database ended.
	/// </summary>
	public class ActionResults
	{
		public readonly SQLRestorePair Database;
		public readonly bool Success;
		public readonly string Message;

		public ActionResults(SQLRestorePair database, bool success, string message)
		{
			Database = database;
			Success = success;
			Message = message;
		}
	}
}
