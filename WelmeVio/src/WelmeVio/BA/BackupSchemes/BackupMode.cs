/*
 * Names the kind of run; Backup is the only mode listed.
 */
namespace WelmeVio.BA.BackupSchemes
{
	public enum BackupMode
	{
		Backup
	}
}
