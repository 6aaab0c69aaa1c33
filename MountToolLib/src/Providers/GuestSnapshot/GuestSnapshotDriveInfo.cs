using System;

namespace MountToolLib.Providers.GuestSnapshot
{
	/// <summary>
	/// A VHD that a virtual machine's configuration or snapshot uses.
	/// </summary>
	public class GuestSnapshotDriveInfo
	{
		public readonly string VhdPath;
		public readonly DateTime SnapshotTime;

		public GuestSnapshotDriveInfo(string vhdPath, DateTime snapshotTime)
		{
			VhdPath = vhdPath;
			SnapshotTime = snapshotTime;
		}
	}
}
