namespace WelmeVio.DB.MSSql
{
	/// <summary>
	/// A backup file was restored, failed, or was skipped after an earlier file failed.
	/// </summary>
	public class MSSqlFileRestoreCompletedEventArgs : MSSqlFileRestoreEventArgs
	{
		public readonly bool Restored;
		public readonly bool Skipped;

		public MSSqlFileRestoreCompletedEventArgs(BackupFileSpecification details, bool restored, bool skipped)
			: base(details)
		{
			Restored = restored;
			Skipped = skipped;
		}
	}
}
