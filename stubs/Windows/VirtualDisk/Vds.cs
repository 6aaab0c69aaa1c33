// Stand-in for the Windows Virtual Disk Service (its COM interfaces, as the callers use them): the
// service, its software and virtual disk providers, packs, disks, volumes and virtual disks are
// those of the disk set, Windows\Disks.xml under the data root (WelmeVio.IO.DiskSet).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using WelmeVio.IO;

namespace MountToolLib.Providers.Mountable.VHDMountable
{
	/// <summary>
	/// One DiskSet loaded by LoadService backs the service and every object it hands out; the
	/// service is its own provider, and changes reach Disks.xml only through Save.
	/// </summary>
	public enum VDS_QUERY_PROVIDER_FLAG { VDS_QUERY_SOFTWARE_PROVIDERS = 1, VDS_QUERY_HARDWARE_PROVIDERS = 2, VDS_QUERY_VIRTUALDISK_PROVIDERS = 4 }
	public enum VDS_DISK_STATUS { VDS_DS_UNKNOWN = 0, VDS_DS_ONLINE = 1, VDS_DS_OFFLINE = 4 }
	public enum VDS_VDISK_STATE { VDS_VST_UNKNOWN = 0, VDS_VST_ATTACHED_NOT_OPEN = 5, VDS_VST_ATTACHED = 6 }

	public struct VDS_DISK_PROP
	{
		public VDS_DISK_STATUS Status;
		public string pwszName, pwszFriendlyName, pwszDiskAddress, pwszAdaptorName, pwszDevicePath, PartitionStyle;
	}

	public struct VDS_VOLUME_PROP
	{
		public Guid id;
		public string pwszName, type, health, status, TransitionState, RecommendedFileSystemType;
		public ulong ullSize;
		public uint ulFlags;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct VDS_DISK_EXTENT
	{
		public Guid volumeId;
		public ulong ullSize;
	}

	public struct VDS_PARTITION_PROP
	{
		public uint ulPartitionNumber;
		public ulong ullSize;
	}

	public struct VDS_VDISK_PROPERTIES
	{
		public Guid Id;
		public VDS_VDISK_STATE State;
		public string pDeviceName, pPath;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct VDS_FILE_SYSTEM_TYPE_PROP
	{
		public uint ulFlags;
	}

	public interface IVdsServiceLoader { void LoadService(string machineName, out IVdsService service); }
	public interface IEnumVdsObject { void Next(uint count, out object item, out uint fetched); }
	public interface IVdsService
	{
		void WaitForServiceReady();
		void QueryFileSystemTypes(out IntPtr fileSystemTypeProps, out uint count);
		void QueryProviders(VDS_QUERY_PROVIDER_FLAG mask, out IEnumVdsObject providers);
		void QueryUnallocatedDisks(out IEnumVdsObject disks);
	}
	public interface IVdsVdProvider
	{
		void QueryVDisks(out IEnumVdsObject vdisks);
		void GetDiskFromVDisk(IVdsVDisk vdisk, out IVdsDisk disk);
	}
	public interface IVdsSwProvider { void QueryPacks(out IEnumVdsObject packs); }
	public interface IVdsPack
	{
		void QueryVolumes(out IEnumVdsObject volumes);
		void QueryDisks(out IEnumVdsObject disks);
	}
	public interface IVdsVolume { void GetProperties(out VDS_VOLUME_PROP properties); }
	public interface IVdsDisk
	{
		void GetProperties(out VDS_DISK_PROP properties);
		void GetPack(out IVdsPack pack);
		void QueryExtents(out IntPtr extents, out uint count);
	}
	public interface IVdsDisk2 { void SetSANMode(bool enable); }
	public interface IVdsAdvancedDisk { void QueryPartitions(out VDS_PARTITION_PROP[] partitions, out int count); }
	public interface IVdsVDisk { void GetProperties(out VDS_VDISK_PROPERTIES properties); }

	public class VdsServiceLoader : IVdsServiceLoader
	{
		/// <summary>
		/// The machine name is ignored, unlike VDS, which loads the service of the named machine.
		/// </summary>
		public void LoadService(string machineName, out IVdsService service)
		{
			service = new VdsService(DiskSet.Load());
		}
	}

	class VdsEnum : IEnumVdsObject
	{
		private readonly Queue<object> items;

		public VdsEnum(IEnumerable<object> items)
		{
			this.items = new Queue<object>(items);
		}

		/// <summary>
		/// Hands out at most one object per call, whatever the count, unlike VDS, where Next
		/// fetches up to count objects; at the end it gives a null item and fetched 0.
		/// </summary>
		public void Next(uint count, out object item, out uint fetched)
		{
			item = items.Count > 0 ? items.Dequeue() : null;
			fetched = item == null ? 0u : 1u;
		}
	}

	class VdsService : IVdsService, IVdsVdProvider, IVdsSwProvider
	{
		private readonly DiskSet disks;

		public VdsService(DiskSet disks)
		{
			this.disks = disks;
		}

		public void WaitForServiceReady() { }

		public void QueryFileSystemTypes(out IntPtr fileSystemTypeProps, out uint count)
		{
			// Reports no file system types, unlike VDS, which lists those the system supports.
			fileSystemTypeProps = IntPtr.Zero;
			count = 0;
		}

		public void QueryProviders(VDS_QUERY_PROVIDER_FLAG mask, out IEnumVdsObject providers)
		{
			// Any mask gives this service as the only provider, unlike VDS, which returns only the
			// providers of the kinds the mask names.
			providers = new VdsEnum(new object[] { this });
		}

		public void QueryUnallocatedDisks(out IEnumVdsObject result)
		{
			result = new VdsEnum(disks.Disks.Where(d => d.Pack == "").Select(d => (object)new VdsDisk(this, d)));
		}

		public void QueryVDisks(out IEnumVdsObject vdisks)
		{
			vdisks = new VdsEnum(disks.Disks.Where(d => d.Vhd != "").Select(d => (object)new VdsVDisk(d)));
		}

		public void GetDiskFromVDisk(IVdsVDisk vdisk, out IVdsDisk disk)
		{
			disk = new VdsDisk(this, ((VdsVDisk)vdisk).Disk);
		}

		public void QueryPacks(out IEnumVdsObject packs)
		{
			packs = new VdsEnum(disks.Disks.Where(d => d.Pack != "").Select(d => d.Pack).Distinct().Select(p => (object)new VdsPack(this, p)));
		}

		internal IEnumerable<DiskSet.Disk> PackDisks(string pack)
		{
			return disks.Disks.Where(d => d.Pack == pack);
		}

		internal void Save()
		{
			disks.Save();
		}
	}

	class VdsPack : IVdsPack
	{
		private readonly VdsService service;
		private readonly string name;

		public VdsPack(VdsService service, string name)
		{
			this.service = service;
			this.name = name;
		}

		public void QueryVolumes(out IEnumVdsObject volumes)
		{
			volumes = new VdsEnum(service.PackDisks(name).SelectMany(d => d.Volumes).Select(v => (object)new VdsVolume(v)));
		}

		public void QueryDisks(out IEnumVdsObject disks)
		{
			disks = new VdsEnum(service.PackDisks(name).Select(d => (object)new VdsDisk(service, d)));
		}
	}

	class VdsVolume : IVdsVolume
	{
		private readonly DiskSet.Volume volume;

		public VdsVolume(DiskSet.Volume volume)
		{
			this.volume = volume;
		}

		public void GetProperties(out VDS_VOLUME_PROP properties)
		{
			properties = new VDS_VOLUME_PROP { id = volume.Id, pwszName = volume.Name, ullSize = volume.Size, type = "VDS_VT_SIMPLE",
				health = "VDS_H_HEALTHY", status = "VDS_VS_ONLINE", TransitionState = "VDS_TS_STABLE", RecommendedFileSystemType = "NTFS" };
		}
	}

	class VdsDisk : IVdsDisk, IVdsDisk2, IVdsAdvancedDisk
	{
		private readonly VdsService service;
		private readonly DiskSet.Disk disk;

		public VdsDisk(VdsService service, DiskSet.Disk disk)
		{
			this.service = service;
			this.disk = disk;
		}

		public void GetProperties(out VDS_DISK_PROP properties)
		{
			properties = new VDS_DISK_PROP { Status = disk.Online ? VDS_DISK_STATUS.VDS_DS_ONLINE : VDS_DISK_STATUS.VDS_DS_OFFLINE,
				pwszName = disk.Name, pwszFriendlyName = disk.Vhd != "" ? "Msft Virtual Disk" : "Disk " + disk.Number,
				pwszDiskAddress = disk.Address, pwszAdaptorName = "", pwszDevicePath = disk.Name, PartitionStyle = disk.Style };
		}

		public void GetPack(out IVdsPack pack)
		{
			if (disk.Pack == "")
				throw new COMException("The disk is not in a pack", unchecked((int)0x80042444));
			pack = new VdsPack(service, disk.Pack);
		}

		/// <summary>
		/// One extent a volume, in a block of CoTaskMem the caller frees.
		/// </summary>
		public void QueryExtents(out IntPtr extents, out uint count)
		{
			int size = Marshal.SizeOf(typeof(VDS_DISK_EXTENT));
			count = (uint)disk.Volumes.Count;
			extents = Marshal.AllocCoTaskMem(Math.Max(1, disk.Volumes.Count) * size);
			for (int i = 0; i < disk.Volumes.Count; i++)
				Marshal.StructureToPtr(new VDS_DISK_EXTENT { volumeId = disk.Volumes[i].Id, ullSize = disk.Volumes[i].Size },
					new IntPtr(extents.ToInt64() + i * size), false);
		}

		public void SetSANMode(bool enable)
		{
			disk.Online = enable;
			service.Save();
		}

		public void QueryPartitions(out VDS_PARTITION_PROP[] partitions, out int count)
		{
			partitions = disk.Volumes.Select((v, i) => new VDS_PARTITION_PROP { ulPartitionNumber = (uint)i + 1, ullSize = v.Size }).ToArray();
			count = partitions.Length;
		}
	}

	class VdsVDisk : IVdsVDisk
	{
		public readonly DiskSet.Disk Disk;

		public VdsVDisk(DiskSet.Disk disk)
		{
			Disk = disk;
		}

		public void GetProperties(out VDS_VDISK_PROPERTIES properties)
		{
			properties = new VDS_VDISK_PROPERTIES { Id = Guid.Empty, pDeviceName = Disk.Name, pPath = Disk.Vhd,
				State = Disk.Online ? VDS_VDISK_STATE.VDS_VST_ATTACHED : VDS_VDISK_STATE.VDS_VST_ATTACHED_NOT_OPEN };
		}
	}
}
