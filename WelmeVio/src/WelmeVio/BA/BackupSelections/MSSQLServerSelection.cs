namespace WelmeVio.BA.BackupSelections
{
	/// <summary>
	/// A selection of a Microsoft SQL Server's databases.
	/// </summary>
	public class MSSQLServerSelection : SQLServerSelection
	{
	}
}
