 /*
  * Passes snapshot backup descriptions, their path and a count of skipped backups to event
  * handlers through read-only properties.
  */
 using System;

using MountToolLib;

namespace MountToolUI.MountImageWizard
{
	public class AvailableSnapshotsChangedEventArgs : EventArgs
	{
		private IBackupInformation[] availableSnapshots;
		private string path;
		private int numBackupsSkipped;

		public AvailableSnapshotsChangedEventArgs(IBackupInformation[] availableSnapshots, string snapshotPath, int numBackupsSkipped)
		{
			// The array reference is kept, not copied, and nothing is null-checked, so handlers
			// see the caller's array as is.
			this.availableSnapshots = availableSnapshots;
			this.path = snapshotPath;
			this.numBackupsSkipped = numBackupsSkipped;
		}

		public IBackupInformation[] AvailableSnapshots
		{
			get { return this.availableSnapshots; }
		}

		public string Path
		{
			get { return this.path; }
		}

		public int NumBackupsSkipped
		{
			get { return this.numBackupsSkipped; }
		}

	}
}
