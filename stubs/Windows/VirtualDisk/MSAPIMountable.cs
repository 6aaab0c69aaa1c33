// Stand-in for the Windows virtual disk API (CreateVirtualDisk, SetVirtualDiskInformation,
// AttachVirtualDisk and the volume mount points): a differencing VHD is a text file naming its
// parent ("parent=<path>"); attaching a VHD brings its disk of the disk set (WelmeVio.IO.DiskSet)
// online, and a volume mounts at a drive letter through the drive map.
using System;
using System.Collections.Generic;
using System.IO;
using WelmeVio.IO;

namespace MountToolLib.Providers.Mountable.VHDMountable
{
	[Serializable]
	public class MSAPIMountable : IVHDMountable
	{
		private string sourcePath;
		private string exposedPath;
		private bool isMounted;

		public MSAPIMountable(string sourcePath)
		{
			this.sourcePath = sourcePath;
		}

		public static bool IsVhdApiAvailable { get { return true; } }

		public static void APICreateDifferencingVHD(string child, string parent)
		{
			if (!File.Exists(Drive.ToLocal(parent)))
				throw new MSAPIException("Cannot open the parent " + parent, 2, "The system cannot find the file specified");
			if (File.Exists(Drive.ToLocal(child)))
				throw new MSAPIException("Cannot create " + child, 80, "The file exists");
			File.WriteAllText(Drive.ToLocal(child), "parent=" + parent);
		}

		public static void APIReconnectVHD(string child, string parent, bool ignoreIdentifierMismatch)
		{
			if (!File.Exists(Drive.ToLocal(parent)) || !File.Exists(Drive.ToLocal(child)))
				throw new MSAPIException("Cannot link " + child + " to " + parent, 2, "The system cannot find the file specified");
			File.WriteAllText(Drive.ToLocal(child), "parent=" + parent);
		}

		public string SourcePath { get { return sourcePath; } set { sourcePath = value; } }
		public string ExposedPath { get { return exposedPath; } set { exposedPath = value; } }
		public bool IsMounted { get { return isMounted; } }
		public bool IsNesic { get { return false; } }
		public bool IsApiAvailable { get { return IsVhdApiAvailable; } }
		public bool MountViaDifferencingVhd { get; set; }
		public int MountableVolumeNumberStartsFrom { get { return 1; } }
		public uint VHDPartitions { get { return (uint)Disk(DiskSet.Load()).Volumes.Count; } }

		public void CreateDifferencing(string child, string parent)
		{
			APICreateDifferencingVHD(child, parent);
		}

		public void Reconnect(string child, string parent)
		{
			APIReconnectVHD(child, parent, false);
		}

		public string GetParent(string child)
		{
			return File.ReadAllText(Drive.ToLocal(child)).Substring("parent=".Length);
		}

		/// <summary>
		/// Attaches the VHD: its disk comes online.
		/// </summary>
		public void Mount()
		{
			SetOnline(true);
			isMounted = true;
		}

		public void Unmount()
		{
			SetOnline(false);
			isMounted = false;
		}

		/// <summary>
		/// The volumes of the attached VHD; none while it is not attached.
		/// </summary>
		public IMountablePartition[] GetMountableVolumes()
		{
			List<IMountablePartition> volumes = new List<IMountablePartition>();
			if (isMounted)
				foreach (DiskSet.Volume volume in Disk(DiskSet.Load()).Volumes)
					volumes.Add(new MSAPIMountablePartition(volume.Name));
			return volumes.ToArray();
		}

		private void SetOnline(bool online)
		{
			DiskSet disks = DiskSet.Load();
			Disk(disks).Online = online;
			disks.Save();
		}

		private DiskSet.Disk Disk(DiskSet disks)
		{
			DiskSet.Disk disk = disks.Disks.Find(d => Drive.ToLocal(d.Vhd) == Drive.ToLocal(sourcePath));
			if (disk == null || !File.Exists(Drive.ToLocal(sourcePath)))
				throw new MSAPIException("Cannot attach " + sourcePath, 2, "The system cannot find the file specified");
			return disk;
		}
	}

	/// <summary>
	/// A volume of an attached VHD, mounted at a drive letter.
	/// </summary>
	[Serializable]
	public class MSAPIMountablePartition : IMountablePartition
	{
		private readonly string volumeName;
		private string exposedPath;
		private bool isMounted;

		public MSAPIMountablePartition(string volumeName)
		{
			this.volumeName = volumeName;
		}

		public string ExposedPath { get { return exposedPath; } set { exposedPath = value; } }
		public bool IsMounted { get { return isMounted; } }

		public void Mount()
		{
			Volume.SetVolumeMountPoint(exposedPath, volumeName);
			isMounted = true;
		}

		public void Unmount()
		{
			Volume.DeleteVolumeMountPoint(exposedPath);
			isMounted = false;
		}

		public override string ToString()
		{
			return volumeName;
		}
	}
}
