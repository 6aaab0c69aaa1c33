/*
 * Extends VDSDisk with the properties of the virtual disk behind it: its file path and state, read
 * once at construction and never refreshed. Dump prints the virtual-disk fields first and then the
 * base disk details.
 */
using System;
using Microsoft.Win32.SafeHandles;
using WelmeVio.IO;
using WelmeVio.Text;
using WelmeVio.Globalization;
using System.Security.Principal;
using WelmeVio.Logging;

namespace MountToolLib.Providers.Mountable.VHDMountable
{
    public class VDSVDisk : VDSDisk
    {
        private IVdsVDisk vdisk;
        private VDS_VDISK_PROPERTIES vprops;

        public string VhdPath
        {
            get { return vprops.pPath; }
        }

        public VDS_VDISK_STATE State
        {
            get { return vprops.State; }
        }

        public VDSVDisk(IVdsDisk disk, IVdsVDisk vdisk)
            : base(disk)
        {
            this.vdisk = vdisk;
            this.vdisk.GetProperties(out vprops);
        }


        public override void Dump()
        {
            Console.WriteLine("-> VDisk Id=" + vprops.Id);
            Console.WriteLine("-> VDisk Device Name=" + vprops.pDeviceName);
            Console.WriteLine("-> VDisk Path=" + vprops.pPath);
            Console.WriteLine("-> VDisk State=" + vprops.State);
            base.Dump();
        }
    }
}
