namespace WelmeVio.DB
{
	/// <summary>
	/// Gives the path under which the SQL server reaches a backup file.
	/// </summary>
	public interface IBackupFilenameRemapper
	{
		string RemapBackupFilename(BackupFileSpecification spec);
	}
}
