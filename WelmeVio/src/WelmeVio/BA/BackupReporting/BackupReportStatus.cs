namespace WelmeVio.BA.BackupReporting
{
	/// <summary>
	/// How a backup ended, as its report tells.
	/// </summary>
	public enum BackupReportStatus
	{
		Success,
		Warning,
		Error
	}
}
