namespace WelmeVio.BA.BackupDestinations.Fixed.SQL
{
	/// <summary>
	/// A local directory that a SQL server writes its backups to or reads them from.
	/// </summary>
	public class SQLDirectoryLocation
	{
	}
}
