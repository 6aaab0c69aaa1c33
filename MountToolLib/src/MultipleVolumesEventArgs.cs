using System;
using WelmeVio.IO;
using MountToolLib.Providers.Mountable.VHDMountable;

namespace MountToolLib
{
	/// <summary>
	/// Asks which volume of a disk image to mount at the letter. The handler either selects one
	/// (IsUserSelected) or mounts one itself (IsUserMounted); neither cancels the mount.
	/// </summary>
	public class MultipleVolumesEventArgs : EventArgs
	{
		public readonly IVHDMountable Vhd;
		public readonly DriveLetter DriveLetter;
		public bool IsUserMounted;
		public bool IsUserSelected;
		public IMountablePartition SelectedPartition;

		public MultipleVolumesEventArgs(IVHDMountable vhd, DriveLetter driveLetter)
		{
			Vhd = vhd;
			DriveLetter = driveLetter;
		}
	}
}
