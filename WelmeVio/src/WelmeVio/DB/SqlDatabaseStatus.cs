namespace WelmeVio.DB
{
	/// <summary>
	/// A database's state as the server names it (ONLINE, RESTORING, OFFLINE, SUSPECT, ...); only an
	/// online database is in use.
	/// </summary>
	public class SqlDatabaseStatus
	{
		public readonly string Description;

		public SqlDatabaseStatus(string description)
		{
			Description = description;
		}

		public bool IsOperational { get { return Description == "ONLINE"; } }
	}
}
