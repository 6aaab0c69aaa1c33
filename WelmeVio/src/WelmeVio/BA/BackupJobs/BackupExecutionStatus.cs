namespace WelmeVio.BA.BackupJobs
{
	/// <summary>
	/// Where an execution of a job stands.
	/// </summary>
	public enum BackupExecutionStatus
	{
		New,
		Pending,
		Running,
		Completed,
		Failed
	}
}
