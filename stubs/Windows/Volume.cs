// Stand-in for the Windows volume mount-point calls (SetVolumeMountPoint, DeleteVolumeMountPoint,
// GetVolumeNameForVolumeMountPoint, QueryDosDevice): a drive letter is a line of the drive map
// (Windows\Drives.txt, see Drive.cs) that points at a volume's folder of the disk set (DiskSet.cs).
namespace WelmeVio.IO
{
	public static partial class Volume
	{
		/// <summary>
		/// Gives the volume the drive letter of the mount point, e.g. E:\.
		/// </summary>
		public static void SetVolumeMountPoint(string mountPoint, string volumeName)
		{
			DiskSet.Volume volume = DiskSet.Load().FindVolume(volumeName);
			if (volume == null)
				throw new System.IO.IOException("No volume " + volumeName);
			Drive.SetMapping(mountPoint.TrimEnd('\\'), volume.Folder);
		}

		public static void DeleteVolumeMountPoint(string mountPoint)
		{
			Drive.SetMapping(mountPoint.TrimEnd('\\'), null);
		}

		/// <summary>
		/// The name of the volume mounted at the mount point (with its trailing \), or null.
		/// </summary>
		public static string GetVolumeNameFromMountPoint(string mountPoint)
		{
			string target = QueryDosDevice(mountPoint.TrimEnd('\\'));
			DiskSet.Volume volume = target == null ? null : DiskSet.Load().FindVolume(target);
			return volume == null ? null : volume.Name;
		}

		/// <summary>
		/// What the drive (e.g. E:) stands for, or null.
		/// </summary>
		public static string QueryDosDevice(string deviceName)
		{
			string target;
			return Drive.Map().TryGetValue(deviceName, out target) ? target : null;
		}
	}
}
