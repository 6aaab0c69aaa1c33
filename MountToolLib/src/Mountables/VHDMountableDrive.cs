using System;
using System.Runtime.Serialization;
using WelmeVio.Settings;
using MountToolLib.Providers.Mountable;
using MountToolLib.Providers.Mountable.VHDMountable;

namespace MountToolLib.Mountables
{
	/// <summary>
	/// A drive backed up as a VHD file: mounting attaches the file and mounts its volume (the one
	/// chosen when it holds several) at the drive letter.
	/// </summary>
	[Serializable, ClassSetting(ClassSectionType.MemoryOnly)]
	public class VHDMountableDrive : BaseMountableDrive
	{
		[Setting]
		string vhdPath;

		[Setting]
		string originalSource;

		[Setting]
		IVHDMountable vhd;

		[Setting]
		IMountable partition;

		public VHDMountableDrive(IBackupLocationProperties properties, string vhdPath, string originalSource)
			: base(properties)
		{
			this.vhdPath = vhdPath;
			this.originalSource = originalSource;
		}

		public VHDMountableDrive(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public override string SourcePath { get { return vhdPath; } }

		public override string OriginalSourceString { get { return originalSource; } }

		protected override void PerformMount()
		{
			vhd = new MSAPIMountable(vhdPath);
			vhd.Mount();
			try
			{
				if (!HandleMultiVolumes(vhd, out partition))
				{
					partition.ExposedPath = MountedDriveLetter.Path;
					partition.Mount();
				}
			}
			catch
			{
				vhd.Unmount();
				throw;
			}
		}

		protected override void PerformUnmount()
		{
			if (partition != null && partition.IsMounted)
				partition.Unmount();
			if (vhd != null)
				vhd.Unmount();
		}

		/// <summary>
		/// True unless the drive is believed mounted and its letter no longer shows the volume.
		/// </summary>
		public override bool DoesStatusReflectReality()
		{
			return !IsMounted || GetMountStatus(MountedDriveLetter.Path, false) == MountStatusIs.Mounted;
		}
	}
}
