namespace WelmeVio.Activities
{
	/// <summary>
	/// How far an activity got; a higher finished status is a worse one.
	/// </summary>
	public enum ActivityStatus
	{
		NotStarted,
		Running,
		Completed,
		Succeeded = Completed,
		Skipped,
		Warning,
		Failed
	}
}
