namespace WelmeVio.DB
{
	/// <summary>
	/// A database of a SQL server and its state.
	/// </summary>
	public class SqlDatabase
	{
		public readonly string Name;
		public readonly SqlDatabaseStatus Status;

		public SqlDatabase(string name, SqlDatabaseStatus status)
		{
			Name = name;
			Status = status;
		}
	}
}
