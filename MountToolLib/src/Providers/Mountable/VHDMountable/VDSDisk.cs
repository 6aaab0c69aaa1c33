/*
 * Wraps one VDS disk, reading its properties once at construction and deriving a device number
 * from the disk's name. Volumes on the disk are found by taking the volumes of its pack and
 * keeping those with an extent on this disk. That matching runs either in the constructor, when
 * pack volumes are supplied, or lazily on first access to Volumes. Other members bring the disk
 * online, test its address against a port/path/target/lun tuple, list its partitions, and print
 * its details to the console.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using WelmeVio.IO;
using WelmeVio.Text;
using WelmeVio.Globalization;
using System.Security.Principal;
using WelmeVio.Logging;

namespace MountToolLib.Providers.Mountable.VHDMountable
{
    public class VDSDisk
    {
        protected IVdsDisk disk;
        /// <summary>
        /// A snapshot taken in the constructor and never refreshed, so Status, IsOnline and Matches
        /// describe the disk as it was at construction.
        /// </summary>
        protected VDS_DISK_PROP props;
        protected uint deviceNumber;
        protected List<VDS_VOLUME_PROP> volumes;

        public uint DeviceNumber { get { return this.deviceNumber; } }

        /// <summary>
        /// For example, device number 3 gives \\.\PHYSICALDRIVE3.
        /// </summary>
        public string DriveDeviceID
        {
            get
            {
                return String.Format(@"\\.\PHYSICALDRIVE{0}", DeviceNumber);
            }
        }

        public VDS_DISK_STATUS Status
        {
            get
            {
                return this.props.Status;
            }
        }

        /// <summary>
        /// MatchVolumes always assigns a list, so the pack query runs at most once unless it
        /// throws.
        /// </summary>
        public List<VDS_VOLUME_PROP> Volumes
        {
            get
            {
                if (volumes == null)
                {
                    List<IVdsVolume> packVols = GetPackVolumes();
                    MatchVolumes(packVols);
                }

                return volumes;
            }
        }

        public VDSDisk(IVdsDisk disk, List<IVdsVolume> packVols) : this(disk)
        {
            MatchVolumes(packVols);
        }

        public VDSDisk(IVdsDisk disk)
        {
            this.disk = disk;
            disk.GetProperties(out this.props);
            this.deviceNumber = WelmeVio.IO.Volume.GetDriveNum(this.props.pwszName);
        }

        public bool IsOnline
        {
            get
            {
                return this.props.Status == VDS_DISK_STATUS.VDS_DS_ONLINE;
            }
        }

        public List<IVdsVolume> GetPackVolumes()
        {
            IVdsPack pack;
            disk.GetPack(out pack);
            return VDS.GetPackVolumes(pack);
        }

        /// <summary>
        /// Because props is never refreshed, a disk brought online by SetOnline still reports
        /// IsOnline as false later on the same instance.
        /// </summary>
        public bool EnsureOnline()
        {
            if (IsOnline)
                return true;
            return SetOnline();
        }


        /// <summary>
        /// Casts to IVdsDisk2 and calls SetSANMode(true); any failure, including a failed cast,
        /// returns false.
        /// </summary>
        public bool SetOnline()
        {
            try
            {
                IVdsDisk2 disk2 = (IVdsDisk2)disk;
                disk2.SetSANMode(true);
                return true;
            }
            catch
            { return false; }
        }
        public bool Matches(int path, int target, int lun, int port)
        {
            string pwszDeviceNamePath = props.pwszDiskAddress;
            string pwszDeviceNamePath2 = string.Format("Port{0}Path{1}Target{2}Lun{3}", port, path, target, lun);

            return (pwszDeviceNamePath) == pwszDeviceNamePath2;
        }
        /// <summary>
        /// Reads each pack volume's properties and this disk's extents, then keeps the volumes that
        /// have a non-empty id and own at least one extent here.
        /// </summary>
        public void MatchVolumes(List<IVdsVolume> packVols)
        {
            List<VDS_VOLUME_PROP> props = packVols.ConvertAll<VDS_VOLUME_PROP>(delegate(IVdsVolume vol)
            {
                VDS_VOLUME_PROP vpro;
                vol.GetProperties(out vpro);
                return vpro;
            });

            VDS_DISK_EXTENT[] extents = null;

            try
            {
                IntPtr ptr;
                IntPtr ptrTmp;
                uint count;
                disk.QueryExtents(out ptr, out count);
                ptrTmp = ptr;
                List<VDS_DISK_EXTENT> tmp = new List<VDS_DISK_EXTENT>();
                for (; count > 0; count--)
                {
                    VDS_DISK_EXTENT extent = (VDS_DISK_EXTENT)Marshal.PtrToStructure(ptrTmp, typeof(VDS_DISK_EXTENT));
                    tmp.Add(extent);
                    // The returned array is contiguous, so with extent size s the reads fall at
                    // ptr, ptr + s, ptr + 2s and so on.
                    ptrTmp = new IntPtr(ptrTmp.ToInt64() + Marshal.SizeOf(extent)); // Move to the next extent
                }
                Marshal.FreeCoTaskMem(ptr);
                extents = tmp.ToArray();
            }
            catch (StackOverflowException) { throw; }
            catch (Exception) { }//couldn't get extents

            // If the extent query failed, the list is empty and no volume matches, so Volumes
            // becomes an empty list rather than null.
            List<VDS_DISK_EXTENT> allExtents = new List<VDS_DISK_EXTENT>(extents ?? new VDS_DISK_EXTENT[0]);

            volumes = props.FindAll(
                (VDS_VOLUME_PROP volProp) =>
                {
                    if (volProp.id == Guid.Empty) return false;
                    return allExtents.Exists((VDS_DISK_EXTENT extent) => { return extent.volumeId == volProp.id; });
                }
                );
        }

        /// <summary>
        /// Returns an empty array when the cast or the call throws, or when the reported count is
        /// zero or less.
        /// </summary>
        public VDS_PARTITION_PROP[] QueryPartitions()
        {
            IVdsAdvancedDisk advDisk = (IVdsAdvancedDisk)disk;
            VDS_PARTITION_PROP[] prop = null;
            int numPartitions = -1;
            try
            {
                advDisk.QueryPartitions(out prop, out numPartitions);
            }
            catch { }
            if (numPartitions <= 0)
                return new VDS_PARTITION_PROP[0];
            return prop;
        }

        public virtual void Dump()
        {
            Console.WriteLine("-> Disk Name=" + props.pwszName);
            Console.WriteLine("-> Disk Friendly=" + props.pwszFriendlyName);
            Console.WriteLine("-> Disk Address=" + props.pwszDiskAddress);
            Console.WriteLine("-> Disk Adaptor Name=" + props.pwszAdaptorName);
            Console.WriteLine("-> Disk Device Path=" + props.pwszDevicePath);
            Console.WriteLine("-> Disk Partition Style=" + props.PartitionStyle);
            Console.WriteLine("-> Disk Status={0}", props.Status);
            // Checks the field rather than the property, so Dump prints volumes only if they are
            // already loaded and never triggers the pack query.
            if (volumes != null)
                foreach (VDS_VOLUME_PROP volume in Volumes)
                {
                    Console.WriteLine("-> -> Volume Name={0}", volume.pwszName);
                    Console.WriteLine("-> -> Volume Type={0}", volume.type);
                    Console.WriteLine("-> -> Volume Size={0}", SimpleByteSizeFormatter.FormatSize(volume.ullSize));
                    Console.WriteLine("-> -> Volume Health={0}", volume.health);
                    Console.WriteLine("-> -> Volume Status={0}", volume.status);
                    Console.WriteLine("-> -> Volume TransitionState={0}", volume.TransitionState);
                    Console.WriteLine("-> -> Volume Flags={0}", volume.ulFlags);
                    Console.WriteLine("-> -> Volume Recommended FS Type={0}", volume.RecommendedFileSystemType);
                }
        }
    }
}
