/*
 * Runs one verb, named by the first argument, against the mount library and returns the process
 * exit code. Exit code 0 means success, 1 means failure or missing arguments, and 2 means an
 * unknown or absent verb. During mount the program instance also acts as the data-changed actor,
 * so mount changes are printed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelmeVio.IO;
using MountToolLib;
using MountToolLib.ClusterSharedVolume;
using MountToolLib.Mountables;
using MountToolLib.Providers.Mountable.VHDMountable;
using Path = WelmeVio.Traverser.Path;

namespace MountToolExample
{
	/// <summary>
	/// An example caller of the MountToolLib library: quick restore points after a Hyper-V backup,
	/// mounting a backed-up drive, and the disks of this machine.
	/// </summary>
	class Program : IDataChangedActor
	{
		static int Main(string[] args)
		{
			// With no arguments the verb is empty, no case matches, and the run ends in Usage with
			// exit code 2.
			string verb = args.Length > 0 ? args[0] : "";
			try
			{
				switch (verb)
				{
					case "quickrestore":
						// Every argument after the caption is a VHD path, for example four
						// arguments give two VHDs.
						return QuickRestore(Path.FromString(args[1]), args[2], args.Skip(3));
					case "mount":
						// Only the first character of the letter argument is used. An empty
						// argument throws IndexOutOfRangeException and so prints usage.
						return Mount(args[1], new DriveLetter(args[2][0]));
					case "disks":
						VDS vds = new VDS();
						vds.QueryFileSystemTypes();
						Console.WriteLine("Unallocated disks:");
						vds.QueryUnallocatedDisks().ForEach(disk => disk.Dump());
						Console.WriteLine("Virtual disks:");
						vds.QueryVDisks().ForEach(disk => { Console.WriteLine("-> VHD {0} ({1})", disk.VhdPath, disk.DriveDeviceID); disk.Dump(); });
						Console.WriteLine("Software disks:");
						vds.QuerySwDisks().ForEach(disk => { Console.WriteLine("-> {0} online {1}", disk.DriveDeviceID, disk.IsOnline); disk.Dump(); });
						return 0;
					case "find":
						VDSVDisk found = new VDS().FindVDisk(args[1]);
						// A disk that is not found is reported only through exit code 1.
						if (found == null)
							return 1;
						found.Dump();
						return 0;
					case "online":
						DiskPart.MakeDiskOnline(int.Parse(args[1]));
						// Disk state is read back after the call and printed, so the output shows
						// whether the disk really came online.
						Console.WriteLine("Disk {0} online: {1}", args[1], DiskPart.IsDiskOnline(int.Parse(args[1])));
						return 0;
					case "clean":
						DiskPart.CleanDisk(uint.Parse(args[1]));
						return 0;
					case "init":
						// The disk is initialized as GPT only when the check reports GPT support.
						bool gpt = DiskPart.SupportsGPT();
						Console.WriteLine("GPT supported: {0}", gpt);
						DiskPart.InitializeDisk(uint.Parse(args[1]), gpt);
						return 0;
				}
			}
			catch (IndexOutOfRangeException)
			{
				// A verb without its arguments.
				Usage();
				return 1;
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e.Message);
				return 1;
			}
			// Reached only when the verb matched no case.
			Usage();
			return 2;
		}

		static void Usage()
		{
			Console.Error.WriteLine("MountToolExample quickrestore <backup target> <VM caption> <VHD path>...");
			Console.Error.WriteLine("MountToolExample mount <VHD file> <drive letter>");
			Console.Error.WriteLine("MountToolExample disks | find \\\\.\\PHYSICALDRIVE<n> | online <n> | clean <n> | init <n>");
		}

		/// <summary>
		/// The backup engine's part: its copies of the VM's VHDs lie in the target folder.
		/// </summary>
		static int QuickRestore(Path target, string caption, IEnumerable<string> vhds)
		{
			// Each original VHD maps to a file of the same name in the target folder. For example,
			// a logical path of C:\VMs\a.vhd becomes target\a.vhd, since only the text after the
			// last slash or backslash is kept.
			QuickRestorePoints points = new QuickRestorePoints(target,
				original => target.Construct(new Path.Component(original.LogicalPath.Substring(original.LogicalPath.LastIndexOfAny(new char[] { '\\', '/' }) + 1))));
			// All given VHDs are grouped under the single VM caption.
			bool created = points.CreateRestorePoints(new Dictionary<string, IEnumerable<Path>> { { caption, vhds.Select(Path.FromString).ToList() } });
			foreach (KeyValuePair<QuickRestorePointsError, string> error in points.Errors)
				Console.WriteLine("{0}: {1}", error.Key, error.Value);
			Console.WriteLine("All quick restore points created: {0}", created);
			return created ? 0 : 1;
		}

		/// <summary>
		/// The mount UI's part: asks which volume when the VHD holds several, shows the drive, and
		/// unmounts it on Enter.
		/// </summary>
		static int Mount(string vhd, DriveLetter letter)
		{
			// Set before mounting, so both mount and unmount call DataChangedAction.
			MountToolConfiguration.SetDataChangedActor(new Program());
			VHDMountableDrive drive = new VHDMountableDrive(null, vhd, vhd);
			drive.MountedDriveLetter = letter;
			drive.HandleMultipleVolumes += (sender, e) =>
			{
				IMountablePartition[] volumes = e.Vhd.GetMountableVolumes();
				for (int i = 0; i < volumes.Length; i++)
					Console.WriteLine("{0}: {1}", i + 1, volumes[i]);
				Console.WriteLine("Volume to mount at {0} (none cancels)?", e.DriveLetter);
				int chosen;
				// A non-number or a number out of range leaves SelectedPartition unset and
				// IsUserSelected false.
				if (int.TryParse(Console.ReadLine(), out chosen) && chosen >= 1 && chosen <= volumes.Length)
				{
					// Choices are 1-based, so entering 2 picks volumes[1].
					e.SelectedPartition = volumes[chosen - 1];
					e.IsUserSelected = true;
				}
			};
			drive.Mount();
			// Lists the top-level entries of the mounted volume, read through the local form of
			// the exposed path.
			Console.WriteLine("{0} mounted at {1}: {2}", vhd, ((IMountable)drive).ExposedPath, string.Join(", ",
				System.IO.Directory.GetFileSystemEntries(Drive.ToLocal(((IMountable)drive).ExposedPath)).Select(System.IO.Path.GetFileName)));
			Console.WriteLine("Enter unmounts.");
			Console.ReadLine();
			// Runs before IsMounted is printed, so the state is checked again after the wait.
			drive.EnsureStatusReflectsReality();
			Console.WriteLine("Still mounted: {0}", drive.IsMounted);
			drive.Unmount();
			return 0;
		}

		/// <summary>
		/// Called by the library on each mount or unmount once this instance is the configured
		/// actor.
		/// </summary>
		public void DataChangedAction()
		{
			Console.WriteLine("Mounted drives changed.");
		}
	}
}
