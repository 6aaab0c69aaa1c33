/*
 * Checks the mount library against a disk set described in Windows/Disks.xml under a temporary
 * data root, with volume folders, a VHD file and, for restore points, a Hyper-V configuration and
 * a VSS writer list. The constructor writes the layout, and each test drives one part through it:
 * QuickRestorePoints, VHDMountableDrive mounting and status, the serializable service wrapper, and
 * VDS and DiskPart queries. State shared across tests is restored: the data-changed actor, set
 * through a static call, is cleared in the constructor and Dispose, and PATH and the current
 * folder are put back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Tests.WelmeVio;
using global::WelmeVio.Diagnostics;
using global::WelmeVio.IO;
using MountToolLib;
using MountToolLib.ClusterSharedVolume;
using MountToolLib.Mountables;
using MountToolLib.Providers.Mountable;
using MountToolLib.Providers.Mountable.VHDMountable;
using Xunit;
using TPath = global::WelmeVio.Traverser.Path;

namespace Tests.MountToolLib
{
	/// <summary>
	/// The library on a disk set (Windows/Disks.xml) of a system disk in a pack, an offline read-only
	/// disk and an attached VHD (PhysicalDrive2) with two volumes, the first holding an image of SERVER1.
	/// </summary>
	public class MountToolLibTests : IDisposable
	{
		/// <summary>
		/// The id names both the configuration file and the writer component, which is how the
		/// writer list points at that configuration.
		/// </summary>
		private const string VmGuid = "3f2504e0-4f89-11d3-9a0c-0305e82c3301";
		private readonly DataRoot root = new DataRoot();
		private readonly string vhd;

		public MountToolLibTests()
		{
			Directory.CreateDirectory(Path.Combine(root.Path, "Windows"));
			Directory.CreateDirectory(Path.Combine(root.Path, "vol1", "WindowsImageBackup", "SERVER1"));
			Directory.CreateDirectory(Path.Combine(root.Path, "vol2"));
			File.WriteAllText(Path.Combine(root.Path, "vol2", "file.txt"), "x");
			vhd = Path.Combine(root.Path, "Disk1.vhd");
			File.WriteAllText(vhd, "vhd");
			// Disk 1 is offline, read-only and has no volumes, so diskpart works on it later; disk
			// 2's vhd attribute names the file above, and its two volumes map to vol1 and vol2.
			File.WriteAllText(Path.Combine(root.Path, "Windows", "Disks.xml"), "<Disks>"
				+ "<Disk number='0' address='Port0Path0Target0Lun0' online='true' style='MBR' pack='Pack0' vhd=''><Volume id='11111111-1111-1111-1111-111111111111' folder='/' size='2048'/></Disk>"
				+ "<Disk number='1' address='Port1Path0Target0Lun0' online='false' readonly='true' style='MBR' pack='' vhd=''/>"
				+ "<Disk number='2' address='Port2Path0Target3Lun0' online='false' style='MBR' pack='' vhd='" + vhd + "'>"
				+ "<Volume id='22222222-2222-2222-2222-222222222222' folder='" + root.Path + "/vol1' size='1024'/>"
				+ "<Volume id='33333333-3333-3333-3333-333333333333' folder='" + root.Path + "/vol2' size='1024'/></Disk></Disks>");
			// Cleared before each test so a counter set by one test never counts another test's
			// changes.
			MountToolConfiguration.SetDataChangedActor(null);
		}

		public void Dispose()
		{
			MountToolConfiguration.SetDataChangedActor(null);
			root.Dispose();
		}

		/// <summary>
		/// Counts DataChangedAction calls so a test can check how many changes a mount and an
		/// unmount report.
		/// </summary>
		private class Counter : IDataChangedActor
		{
			public int Changes;

			public void DataChangedAction()
			{
				Changes++;
			}
		}

		/// <summary>
		/// Hyper-V's writer lists the machine's configuration, which uses Disk1.vhd and Disk2.avhd of
		/// the folder vms; the backup holds them in the target folder.
		/// </summary>
		private string BackupOfAHyperVMachine()
		{
			string vms = Directory.CreateDirectory(Path.Combine(root.Path, "vms")).FullName;
			File.WriteAllText(Path.Combine(vms, VmGuid + ".xml"), "<configuration><properties><name type='string'>Server1</name></properties>"
				+ "<ide><controller0><drive0><pathname type='string'>" + vms + "/Disk1.vhd</pathname><type type='string'>VHD</type></drive0>"
				+ "<drive1><pathname type='string'>" + vms + "/Disk2.avhd</pathname><type type='string'>VHD</type></drive1></controller0></ide></configuration>");
			Directory.CreateDirectory(Path.Combine(root.Path, "VSS"));
			File.WriteAllText(Path.Combine(root.Path, "VSS", "Writers.xml"), "<Writers><Writer id='66841cd4-6ded-4f4b-8f17-fd23f8ddc3de' name='Hyper-V'>"
				+ "<Component name='" + VmGuid + "'><File path='" + vms + "' filespec='" + VmGuid + ".xml'/></Component></Writer></Writers>");
			string target = Directory.CreateDirectory(Path.Combine(root.Path, "Backups", "Server1")).FullName;
			File.WriteAllText(Path.Combine(target, "Disk1.vhd"), "1");
			File.WriteAllText(Path.Combine(target, "Disk2.avhd"), "2");
			return target;
		}

		/// <summary>
		/// The mapper sends each original disk to the file of the same name in target, e.g.
		/// &lt;vms&gt;/Disk1.vhd to &lt;target&gt;/Disk1.vhd, and every path in vhds is passed
		/// under one backup source; the result is CreateRestorePoints' own.
		/// </summary>
		private static bool CreateRestorePoints(string target, out QuickRestorePoints points, params string[] vhds)
		{
			TPath targetPath = TPath.FromString(target);
			points = new QuickRestorePoints(targetPath, original => targetPath.Construct(new TPath.Component(Path.GetFileName(original.LogicalPath))));
			return points.CreateRestorePoints(new Dictionary<string, IEnumerable<TPath>> { { @"backup-src:D:\Backups\Server1", vhds.Select(TPath.FromString) } });
		}

		[Fact]
		public void QuickRestorePointsAreDifferencingDisksOfTheBackedUpVhdsAndTheSnapshotKeepsItsName()
		{
			string target = BackupOfAHyperVMachine();
			string vms = Path.Combine(root.Path, "vms");
			QuickRestorePoints points;
			// Only the two disks named by the configuration are expected to become points;
			// Other.vhd and notes.txt are left out.
			Assert.True(CreateRestorePoints(target, out points, vms + "/Disk1.vhd", vms + "/Disk2.avhd", vms + "/Other.vhd", vms + "/notes.txt"));

			string quickRestore = Path.Combine(root.Path, "Backups", "QuickRestore", "Server1");
			// Each point's text names its parent in the target, the snapshot Disk2.avhd gets a
			// point named Disk2.vhd, and the backed-up files keep their names.
			Assert.Equal(new[] { "Disk1.vhd", "Disk2.vhd" }, Directory.GetFiles(quickRestore).Select(Path.GetFileName).OrderBy(f => f));
			Assert.Equal("parent=" + target + "/Disk1.vhd", File.ReadAllText(Path.Combine(quickRestore, "Disk1.vhd")));
			Assert.Equal("parent=" + target + "/Disk2.avhd", File.ReadAllText(Path.Combine(quickRestore, "Disk2.vhd")));
			Assert.Equal(new[] { "Disk1.vhd", "Disk2.avhd" }, Directory.GetFiles(target).Select(Path.GetFileName).OrderBy(f => f));
			Assert.Empty(points.Errors);

			// A second run replaces the earlier points.
			File.WriteAllText(Path.Combine(quickRestore, "stale.vhd"), "");
			Assert.True(CreateRestorePoints(target, out points, vms + "/Disk1.vhd"));
			Assert.Equal(new[] { "Disk1.vhd" }, Directory.GetFiles(quickRestore).Select(Path.GetFileName));
		}

		[Fact]
		public void AFailedChildOrSnapshotRenameIsReportedPerMachineAndTouchesNoBackedUpFile()
		{
			string target = BackupOfAHyperVMachine();
			string vms = Path.Combine(root.Path, "vms");
			// Removing Disk1.vhd makes the child of Disk1 fail, and an existing Disk2.vhd blocks
			// the snapshot's rename, so each failure lands under its own error key, prefixed with
			// the machine name.
			File.Delete(Path.Combine(target, "Disk1.vhd"));
			File.WriteAllText(Path.Combine(target, "Disk2.vhd"), "other");
			QuickRestorePoints points;
			Assert.False(CreateRestorePoints(target, out points, vms + "/Disk1.vhd", vms + "/Disk2.avhd"));

			Assert.StartsWith("VM : Server1 - Message : Failed to create child", points.Errors[QuickRestorePointsError.CreateDifferencingVHD]);
			Assert.Contains(target + "/Disk1.vhd", points.Errors[QuickRestorePointsError.CreateDifferencingVHD]);
			Assert.StartsWith("VM : Server1 - Message : " + vms + "/Disk2.avhd : ", points.Errors[QuickRestorePointsError.General]);
			// Neither failure may alter the backup: Disk2.avhd and the existing Disk2.vhd keep
			// their contents.
			Assert.Equal("2", File.ReadAllText(Path.Combine(target, "Disk2.avhd")));
			Assert.Equal("other", File.ReadAllText(Path.Combine(target, "Disk2.vhd")));

			// The snapshot that cannot be renamed fails the call alone too.
			Assert.False(CreateRestorePoints(target, out points, vms + "/Disk2.avhd"));
		}

		[Fact]
		public void WithoutTheVhdApiNoPointIsMade()
		{
			QuickRestorePoints points = new QuickRestorePoints(TPath.FromString(root.Path + "/Backups/Server1"), p => p);
			// Reflection turns off the private apiAvailable flag; with it off, even an empty
			// source map returns false with one error covering all machines.
			typeof(QuickRestorePoints).GetField("apiAvailable", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(points, false);
			Assert.False(points.CreateRestorePoints(new Dictionary<string, IEnumerable<TPath>>()));
			Assert.Equal("VM : All virtual machines - Message : VHD Api is not available <br />", points.Errors[QuickRestorePointsError.VhdApiNotAvailable]);
		}

		[Fact]
		public void MountsTheChosenVolumeAtTheLetterAndUnmounts()
		{
			Counter counter = new Counter();
			MountToolConfiguration.SetDataChangedActor(counter);
			// vhd is the file named by disk 2 in the disk set, so this drive works on
			// PHYSICALDRIVE2 and its two volumes.
			VHDMountableDrive drive = new VHDMountableDrive(null, vhd, "C:");
			drive.MountedDriveLetter = new DriveLetter('E');
			int offered = 0;
			// With two volumes the drive raises HandleMultipleVolumes; the handler records how
			// many are offered and picks the second, vol2, the folder holding file.txt.
			drive.HandleMultipleVolumes += (sender, e) =>
			{
				offered = e.Vhd.GetMountableVolumes().Length;
				e.SelectedPartition = e.Vhd.GetMountableVolumes()[1];
				e.IsUserSelected = true;
			};
			drive.Mount();

			// One change notice per mount and one per unmount, so Changes reads 1 here and 2 after
			// Unmount.
			Assert.Equal(2, offered);
			Assert.True(drive.IsMounted);
			Assert.Equal(1, counter.Changes);
			// file.txt exists only in vol2, so finding it under E: shows the second volume was the
			// one mounted.
			Assert.True(File.Exists(Drive.ToLocal(@"E:\file.txt")));
			// Mounting brings disk 2 online; unmounting takes it offline again, as checked below.
			Assert.True(new VDS().FindVDisk(@"\\.\PHYSICALDRIVE2").IsOnline);
			Assert.True(drive.DoesStatusReflectReality());
			// The letter cannot change while mounted: the setter throws ApplicationException.
			Assert.Throws<ApplicationException>(() => drive.MountedDriveLetter = new DriveLetter('F'));

			drive.Unmount();
			Assert.False(drive.IsMounted);
			Assert.Equal(2, counter.Changes);
			// A null from QueryDosDevice shows E: no longer maps to anything.
			Assert.Null(Volume.QueryDosDevice("E:"));
			Assert.False(new VDS().FindVDisk(@"\\.\PHYSICALDRIVE2").IsOnline);
		}

		[Fact]
		public void NoChoiceCancelsTheMountAndAVhdWithoutVolumesCannotMount()
		{
			VHDMountableDrive drive = new VHDMountableDrive(null, vhd, "C:");
			drive.MountedDriveLetter = new DriveLetter('E');
			// Without a HandleMultipleVolumes handler no volume is chosen, so Mount throws
			// UserCancelledException and leaves the disk offline.
			Assert.Throws<UserCancelledException>(() => drive.Mount());
			Assert.False(drive.IsMounted);
			Assert.False(new VDS().FindVDisk(@"\\.\PHYSICALDRIVE2").IsOnline);

			// Clearing disk 2's volumes in Disks.xml makes the same mount throw
			// VHDMountingException instead.
			DiskSet disks = DiskSet.Load();
			disks.Find(2).Volumes.Clear();
			disks.Save();
			Assert.Throws<VHDMountingException>(() => drive.Mount());
		}

		[Fact]
		public void TheMountStatusFollowsWhatIsAtTheMountPoint()
		{
			VHDMountableDrive drive = new VHDMountableDrive(null, vhd, "C:");
			drive.MountedDriveLetter = new DriveLetter('E');
			drive.HandleMultipleVolumes += (sender, e) => { e.SelectedPartition = e.Vhd.GetMountableVolumes()[0]; e.IsUserSelected = true; };
			drive.Mount();
			Status probe = new Status();
			// After mounting, E:\ reads as Mounted through the protected GetMountStatus.
			Assert.Equal(MountStatusIs.Mounted, probe.Of(@"E:\", true));

			// Removing the mount point outside the drive leaves IsMounted stale:
			// DoesStatusReflectReality reports the mismatch and EnsureStatusReflectsReality clears
			// IsMounted.
			Volume.DeleteVolumeMountPoint(@"E:\");
			Assert.False(drive.DoesStatusReflectReality());
			drive.EnsureStatusReflectsReality();
			Assert.False(drive.IsMounted);

			string folder = Directory.CreateDirectory(Path.Combine(root.Path, "mountpoint")).FullName;
			// shouldHaveVhd decides how an existing folder reads: true gives PathExists when empty
			// and PathHasContents with files, false gives Mounted; vol1, a volume folder of the
			// disk set, reads Mounted even with true.
			Assert.Equal(MountStatusIs.NotMounted, probe.Of(folder + "/missing", false));
			Assert.Equal(MountStatusIs.PathExists, probe.Of(folder, true));
			File.WriteAllText(Path.Combine(folder, "leftover"), "");
			Assert.Equal(MountStatusIs.PathHasContents, probe.Of(folder, true));
			Assert.Equal(MountStatusIs.Mounted, probe.Of(folder, false));
			Assert.Equal(MountStatusIs.Mounted, probe.Of(root.Path + "/vol1", true));
		}

		/// <summary>
		/// Subclassed only to reach the protected GetMountStatus; the empty base arguments are not
		/// used for mounting here.
		/// </summary>
		private class Status : VHDMountableDrive
		{
			public Status() : base(null, "", "") { }

			public MountStatusIs Of(string exposedPath, bool shouldHaveVhd)
			{
				return GetMountStatus(exposedPath, shouldHaveVhd);
			}
		}

		[Fact]
		public void TheServiceWrapperKeepsItsTaskAndVhdThroughSerializationAndWrapsThePartitions()
		{
			Guid task = Guid.NewGuid();
			// A BinaryFormatter round trip must keep the task id and the wrapped MSAPIMountable,
			// checked through SourcePath and the partitions below.
			ServiceVHDMountable service = new ServiceVHDMountable(task, new MSAPIMountable(vhd));
			BinaryFormatter formatter = new BinaryFormatter();
			MemoryStream stream = new MemoryStream();
			formatter.Serialize(stream, service);
			stream.Position = 0;
			service = (ServiceVHDMountable)formatter.Deserialize(stream);

			Assert.Equal(vhd, service.SourcePath);
			// VHDPartitions counts disk 2's two volumes.
			Assert.Equal(2u, service.VHDPartitions);
			service.Mount();
			IMountablePartition[] partitions = service.GetMountableVolumes();
			Assert.Equal(2, partitions.Length);
			Assert.All(partitions, p => Assert.IsType<ServiceMountablePartition>(p));
			// taskId is private to ServiceMountableBase; each partition wrapper must carry the
			// service's task.
			Assert.Equal(task, typeof(ServiceMountableBase).GetField("taskId", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(partitions[0]));
			partitions[0].ExposedPath = @"G:\";
			partitions[0].Mount();
			// The first partition mounted at G: maps G: to vol1's folder.
			Assert.Equal(root.Path + "/vol1", Volume.QueryDosDevice("G:"));
		}

		[Fact]
		public void ListsTheDisksAndDiskpartBringsOneOnlineCleansAndInitialisesIt()
		{
			VDS vds = new VDS();
			// The two offline disks come back as unallocated, disk 2 alone as a virtual disk, and
			// disk 0, the one in a pack, as the only software disk.
			Assert.Equal(new uint[] { 1, 2 }, vds.QueryUnallocatedDisks().Select(d => d.DeviceNumber));
			VDSVDisk vdisk = vds.QueryVDisks().Single();
			Assert.Equal(vhd, vdisk.VhdPath);
			Assert.Null(vds.FindVDisk(@"\\.\PHYSICALDRIVE1"));
			Assert.Equal(@"\\.\PHYSICALDRIVE2", vds.FindVDisk(0, 3, 0, 2).DriveDeviceID);
			VDSDisk system = vds.QuerySwDisks().Single();
			Assert.Equal("11111111-1111-1111-1111-111111111111", system.Volumes.Single().id.ToString());

			string path = Environment.GetEnvironmentVariable("PATH");
			// Putting ServiceProcess.Bin first on PATH, with the Unix colon separator, makes
			// DiskPart run the diskpart found there; finally restores PATH for other tests.
			Environment.SetEnvironmentVariable("PATH", ServiceProcess.Bin + ":" + path);
			try
			{
				Assert.False(DiskPart.IsDiskOnline(1));
				// CleanDisk on disk 1 is expected to throw while the disk is offline, so
				// MakeDiskOnline has to come first.
				Assert.Throws<Exception>(() => DiskPart.CleanDisk(1));
				DiskPart.MakeDiskOnline(1);
				Assert.True(DiskPart.IsDiskOnline(1));
				Assert.True(DiskPart.SupportsGPT());
				DiskPart.InitializeDisk(1, true);
			}
			finally
			{
				Environment.SetEnvironmentVariable("PATH", path);
			}
			// The diskpart calls write back to Disks.xml: disk 1 is now GPT, writable and holds
			// one volume.
			DiskSet.Disk disk = DiskSet.Load().Find(1);
			Assert.Equal("GPT", disk.Style);
			Assert.False(disk.ReadOnly);
			Assert.Single(disk.Volumes);
		}

		[Fact]
		public void ADiskpartThatDoesNotEndTimesOut()
		{
			// A diskpart in the current folder, where it is looked for first, that notes its
			// process id and then does not end for a minute.
			string hang = Directory.CreateDirectory(Path.Combine(root.Path, "hang")).FullName;
			string pidFile = Path.Combine(hang, "pid");
			// The script writes its own pid with echo $$ and then execs sleep, which keeps that
			// pid, so the process killed in finally is the sleep itself.
			File.WriteAllText(Path.Combine(hang, "diskpart.exe"), "#!/bin/sh\necho $$ > " + pidFile + "\nexec sleep 60\n");
			// ACCESSPERMS gives the script execute permission so it can be started as
			// diskpart.exe.
			Mono.Unix.Native.Syscall.chmod(Path.Combine(hang, "diskpart.exe"), Mono.Unix.Native.FilePermissions.ACCESSPERMS);
			string cwd = Directory.GetCurrentDirectory();
			Directory.SetCurrentDirectory(hang);
			try
			{
				// DiskPartExecute gives up on a diskpart that keeps running and throws with this
				// message.
				Assert.Equal("Operation timed out whilst initializing the device", Assert.Throws<Exception>(() => DiskPart.DiskPartExecute("HELP CONVERT", 1)).Message);
			}
			finally
			{
				Directory.SetCurrentDirectory(cwd);
				// The timeout can fire before the script has written its pid, so Until waits for
				// the newline echo ends with before the file is parsed.
				ServiceProcess.Until(() => File.Exists(pidFile) && File.ReadAllText(pidFile).EndsWith("\n"));
				System.Diagnostics.Process.GetProcessById(int.Parse(File.ReadAllText(pidFile))).Kill();
			}
		}
	}
}
