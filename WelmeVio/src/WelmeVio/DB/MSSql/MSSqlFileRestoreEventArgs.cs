/*
 * Carries the backup file whose restore MSSqlDb reports in its FileRestoreStarted event.
 */
using System;

namespace WelmeVio.DB.MSSql
{
	public class MSSqlFileRestoreEventArgs : EventArgs
	{
		public readonly BackupFileSpecification Details;

		public MSSqlFileRestoreEventArgs(BackupFileSpecification details)
		{
			Details = details;
		}
	}
}
