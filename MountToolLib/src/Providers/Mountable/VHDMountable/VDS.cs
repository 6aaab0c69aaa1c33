/*
 * Gives access to the Windows Virtual Disk Service through COM: it loads the service and its
 * virtual-disk and software providers lazily and caches them per instance. The query methods walk
 * VDS enumerators one object at a time until Next fetches nothing, and wrap each disk in VDSDisk
 * or VDSVDisk. QuerySwDisks gives each disk the volumes of its pack so volume matching happens up
 * front. The FindVDisk overloads run a fresh QueryVDisks on every call and pick the first disk by
 * device path or by SCSI-style address.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.Management;
using System.Security.Principal;
using WelmeVio.Globalization;
using WelmeVio.Logging;
using WelmeVio.IO;
using WelmeVio.Threading;

namespace MountToolLib.Providers.Mountable.VHDMountable
{
    public class VDS
    {
        private const string lsCannotObtainVDSService = "Cannot obtain VDS Service";
        private const string lsCannotObtainTheVDSVirtualDiskProvider = "Cannot obtain the VDS VirtualDisk provider";
        private const string lsCannotObtainTheVDSSoftwareProvider = "Cannot obtain the VDS Software provider";

        /// <summary>
        /// Cached COM objects, null until first use of the matching property; the same instance is
        /// then reused for the object's lifetime.
        /// </summary>
        private IVdsService service;
        private IVdsVdProvider vdProvider;
        private IVdsSwProvider swProvider;

        /// <summary>
        /// The first access loads the service; a failure throws NotSupportedException and leaves
        /// the field null, so the next access tries again.
        /// </summary>
        public IVdsService Service
        {
            get
            {
                if (service == null)
                    service = GetService();
                return service;
            }
        }

        public IVdsVdProvider VdProvider
        {
            get
            {
                if (vdProvider == null)
                    vdProvider = GetVdProvider();
                return vdProvider;
            }
        }

        public IVdsSwProvider SwProvider
        {
            get
            {
                if (swProvider == null)
                    swProvider = GetSwProvider();
                return swProvider;
            }
        }

        public VDS()
        { }

        /// <summary>
        /// Any failure, including a COM class that cannot be created, is rethrown as
        /// NotSupportedException with the original as inner exception.
        /// </summary>
        protected IVdsService GetService()
        {
            try
            {
                VdsServiceLoader loader = new VdsServiceLoader();
                IVdsServiceLoader sl = (IVdsServiceLoader)loader;
                IVdsService tmpService;
                sl.LoadService(null, out tmpService);
                // Blocks until VDS has finished its startup; queries made before that point could
                // see incomplete data.
                tmpService.WaitForServiceReady();
                return tmpService;
            }
            catch (Exception ex)
            {
                throw new NotSupportedException(lsCannotObtainVDSService, ex);
            }
        }

        public void QueryFileSystemTypes()
        {
            try
            {
                IntPtr ptr = IntPtr.Zero;
                IntPtr ptrTmp;
                uint count;
                Service.QueryFileSystemTypes(out ptr, out count);
                ptrTmp = ptr;
                List<VDS_FILE_SYSTEM_TYPE_PROP> fileSystems = new List<VDS_FILE_SYSTEM_TYPE_PROP>();
                for (; count > 0; count--)
                {
                    VDS_FILE_SYSTEM_TYPE_PROP fsys = (VDS_FILE_SYSTEM_TYPE_PROP)Marshal.PtrToStructure(ptrTmp, typeof(VDS_FILE_SYSTEM_TYPE_PROP));
                    fileSystems.Add(fsys);
                    ptrTmp = new IntPtr(ptrTmp.ToInt64() + Marshal.SizeOf(typeof(VDS_FILE_SYSTEM_TYPE_PROP))); // Move to the next system
                }
                Marshal.FreeCoTaskMem(ptr);
            }
            catch (StackOverflowException) { throw; }
            catch (Exception) { }//couldn't get prop
        }

        /// <summary>
        /// Uses the first virtual-disk provider the service lists; an empty list reaches the throw
        /// after the try block.
        /// </summary>
        private IVdsVdProvider GetVdProvider()
        {
            try
            {
                IEnumVdsObject enumObj;
                Service.QueryProviders(VDS_QUERY_PROVIDER_FLAG.VDS_QUERY_VIRTUALDISK_PROVIDERS, out enumObj);
                uint count;
                object obj;
                enumObj.Next(1, out obj, out count);
                if (count != 0) return (IVdsVdProvider)obj;
            }
            catch (Exception ex)
            {
                throw new NotSupportedException(lsCannotObtainTheVDSVirtualDiskProvider, ex);
            }
            throw new NotSupportedException(lsCannotObtainTheVDSVirtualDiskProvider);
        }

        /// <summary>
        /// Uses the first software provider listed. Errors, including those raised inside the try
        /// block, come out as NotSupportedException with the software-provider message.
        /// </summary>
        private IVdsSwProvider GetSwProvider()
        {
            try
            {
                IEnumVdsObject enumObj;
                Service.QueryProviders(VDS_QUERY_PROVIDER_FLAG.VDS_QUERY_SOFTWARE_PROVIDERS, out enumObj);
                uint count;
                object obj;
                enumObj.Next(1, out obj, out count);
                if (count != 0)
                {
                    if (count > 1) { throw new NotSupportedException("Which software provider to use?"); }
                    return (IVdsSwProvider)obj;
                }
            }
            catch (Exception ex)
            {
                throw new NotSupportedException(lsCannotObtainTheVDSSoftwareProvider, ex);
            }
            throw new NotSupportedException(lsCannotObtainTheVDSSoftwareProvider);
        }

        /// <summary>
        /// Next(1, ...) is called repeatedly, and fetched == 0 marks the end of the enumeration.
        /// </summary>
        public List<VDSDisk> QueryUnallocatedDisks()
        {
            List<VDSDisk> disks = new List<VDSDisk>();

            IEnumVdsObject enumDisk;
            Service.QueryUnallocatedDisks(out enumDisk);

            while (true)
            {
                uint fetched;
                object unknown;
                enumDisk.Next(1, out unknown, out fetched);
                if (fetched == 0)
                    break;
                IVdsDisk disk = (IVdsDisk)unknown;
                disks.Add(new VDSDisk(disk));
            }
            return disks;
        }

        /// <summary>
        /// Wraps each virtual disk together with its disk object, in enumeration order. A virtual
        /// disk whose disk cannot be obtained is logged with its path and state and then left out,
        /// so the list can be shorter than the provider's.
        /// </summary>
        public List<VDSVDisk> QueryVDisks()
        {
            List<VDSVDisk> disks = new List<VDSVDisk>();

            IEnumVdsObject enumDisk;
            VdProvider.QueryVDisks(out enumDisk);

            while (true)
            {
                uint fetched;
                object unknown;
                enumDisk.Next(1, out unknown, out fetched);
                if (fetched == 0)
                    break;
                IVdsVDisk vdisk = (IVdsVDisk)unknown;
                IVdsDisk disk = null;
                VDS_VDISK_PROPERTIES props;
                vdisk.GetProperties(out props);
                VDS_VDISK_STATE state = props.State;
                string vhdName = props.pPath;
                try
                {
                    VdProvider.GetDiskFromVDisk(vdisk, out disk);
                }
                catch (Exception ex)
                {
                    EventLog.AlternateLog("VDS", string.Format("GetDiskFromVDisk failed for disk {0} with state {1}, so we'll skip it: {2}", vhdName, state, ex.ToString()));
                    continue;
                }
                disks.Add(new VDSVDisk(disk, vdisk));
            }
            return disks;
        }

        /// <summary>
        /// Static so that VDSDisk can reuse it for its own pack; returns the pack's volumes in
        /// enumeration order.
        /// </summary>
        public static List<IVdsVolume> GetPackVolumes(IVdsPack pack)
        {
            List<IVdsVolume> res = new List<IVdsVolume>();

            IEnumVdsObject enumVols = null;
            pack.QueryVolumes(out enumVols);

            while (true)
            {
                uint fetched;
                object unknown;
                enumVols.Next(1, out unknown, out fetched);
                if (fetched == 0) break;
                IVdsVolume vol = (IVdsVolume)unknown;
                res.Add(vol);
            }
            return res;
        }
        /// <summary>
        /// Walks every pack from the software provider. A pack whose disk query throws is skipped,
        /// although its volumes were already read.
        /// </summary>
        public List<VDSDisk> QuerySwDisks()
        {
            List<VDSDisk> disks = new List<VDSDisk>();
            IEnumVdsObject enumPack;
            SwProvider.QueryPacks(out enumPack);
            uint fetched;
            while (true)
            {
                object unknown;
                enumPack.Next(1, out unknown, out fetched);
                if (fetched == 0)
                    break;
                IVdsPack pack = (IVdsPack)unknown;
                List<IVdsVolume> packVols = GetPackVolumes(pack);

                IEnumVdsObject enumDisk;
                try
                {
                    pack.QueryDisks(out enumDisk);
                }
                catch
                {
                    //this one might fail, but they pop up anyway later on so we 
                    //just continue here
                    continue;
                }

                while (true)
                {
                    object unknown2;
                    enumDisk.Next(1, out unknown2, out fetched);
                    if (fetched == 0)
                        break;
                    IVdsDisk disk = (IVdsDisk)unknown2;
                    // Passing the pack's volumes makes the VDSDisk constructor match volumes
                    // immediately instead of on first access to Volumes.
                    disks.Add(new VDSDisk(disk, packVols));
                }
            }
            return disks;
        }

        /// <summary>
        /// Matches on the "\\.\PHYSICALDRIVEn" string built from each disk's device number; returns
        /// null when nothing matches.
        /// </summary>
        public VDSVDisk FindVDisk(string driveDeviceID)
        {
            List<VDSVDisk> disks = this.QueryVDisks();

            return disks.Find((VDSVDisk disk) => disk.DriveDeviceID == driveDeviceID);
        }

        /// <summary>
        /// The address string Matches builds puts port first, for example port 1, path 0, target 2,
        /// lun 3 gives "Port1Path0Target2Lun3".
        /// </summary>
        public VDSVDisk FindVDisk(
            int path,
            int target,
            int lun,
            int port)
        {
            List<VDSVDisk> disks = this.QueryVDisks();
            return disks.Find((VDSVDisk disk) => disk.Matches(path, target, lun, port));
        }
    }
}
