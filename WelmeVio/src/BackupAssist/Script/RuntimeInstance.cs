namespace BackupAssist.Script
{
	/// <summary>
	/// The values a running job's script sees.
	/// </summary>
	public class RuntimeInstance
	{
		public static RuntimeInstance CreateExecutionDictionaryInstance()
		{
			return new BackupInstance();
		}
	}
}
