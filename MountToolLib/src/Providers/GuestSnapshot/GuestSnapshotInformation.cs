using System;
using System.Collections.Generic;
using System.Linq;

namespace MountToolLib.Providers.GuestSnapshot
{
	/// <summary>
	/// The drives of one virtual machine: those of its current configuration and those of its
	/// snapshots.
	/// </summary>
	public class GuestSnapshotInformation
	{
		private readonly List<GuestSnapshotDriveInfo> current = new List<GuestSnapshotDriveInfo>();
		private readonly List<GuestSnapshotDriveInfo> snapshots = new List<GuestSnapshotDriveInfo>();

		public void SetCurrentSnapshot(IBackupInformation snapshot)
		{
			current.Clear();
			current.AddRange(Drives(snapshot));
		}

		public void AddSnapshot(IBackupInformation snapshot)
		{
			snapshots.AddRange(Drives(snapshot));
		}

		/// <summary>
		/// The drive of the current configuration at the path, else that of the latest snapshot; null
		/// when the machine does not use the path.
		/// </summary>
		public GuestSnapshotDriveInfo GetLatestForDrive(string vhdPath)
		{
			Func<GuestSnapshotDriveInfo, bool> isPath = drive => string.Equals(drive.VhdPath, vhdPath, StringComparison.OrdinalIgnoreCase);
			return current.FirstOrDefault(isPath) ?? snapshots.Where(isPath).OrderByDescending(drive => drive.SnapshotTime).FirstOrDefault();
		}

		/// <summary>
		/// The file name the machine gives the VHD at the path; empty when it does not use it.
		/// </summary>
		public string GetSnapshotSpecifiedVhdName(string vhdPath)
		{
			GuestSnapshotDriveInfo drive = GetLatestForDrive(vhdPath);
			return drive == null ? string.Empty : drive.VhdPath.Substring(drive.VhdPath.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
		}

		private static IEnumerable<GuestSnapshotDriveInfo> Drives(IBackupInformation snapshot)
		{
			return snapshot.AvailableDrives.Select(drive => new GuestSnapshotDriveInfo(drive.SourcePath, snapshot.DateTime));
		}
	}
}
