namespace BackupAssist.Script
{
	/// <summary>
	/// The values a running backup's script sees: where the backup goes.
	/// </summary>
	public class BackupInstance : RuntimeInstance
	{
		public string BackupPath { get; set; }
	}
}
