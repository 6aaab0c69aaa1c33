namespace WelmeVio.BA.BackupSelections
{
	/// <summary>
	/// A selection of a SQL server's databases.
	/// </summary>
	public class SQLServerSelection
	{
	}
}
