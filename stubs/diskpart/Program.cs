// Stand-in for Windows' diskpart, run as "diskpart /s <script>": it carries out the script's
// commands on the disk set (Windows\Disks.xml under the data root, see WelmeVio.IO.DiskSet) and
// prints what diskpart prints. A failing command ends the run with exit code 2.
using System;
using System.IO;
using System.Linq;
using WelmeVio;
using WelmeVio.IO;

namespace DiskPart
{
	/// <summary>
	/// Applies each line of the script named after /s, upper-cased with single spaces, to the disk
	/// set loaded at start. The selected disk and the last partition created in this run carry
	/// between lines; each success saves the set, and the first failure returns Fail's code.
	/// </summary>
	class Program
	{
		static int Main(string[] args)
		{
			DiskSet disks = DiskSet.Load();
			DiskSet.Disk disk = null;
			DiskSet.Volume partition = null;
			foreach (string line in File.ReadAllLines(args[Array.IndexOf(args, "/s") + 1]))
			{
				string command = string.Join(" ", line.ToUpperInvariant().Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
				if (command == "" || command == "EXIT")
					break;
				if (command.StartsWith("SELECT DISK "))
				{
					disk = disks.Find(int.Parse(command.Substring(12)));
					if (disk == null)
						return Fail("The disk you specified is not valid.");
					Console.WriteLine("Disk {0} is now the selected disk.", disk.Number);
				}
				else if (command == "HELP CONVERT")
					Console.WriteLine("Converts a disk from one format to another.\n\n  BASIC\n  DYNAMIC\n  GPT  - Converts a disk from MBR to GPT.\n  MBR  - Converts a disk from GPT to MBR.");
				else if (disk == null)
					return Fail("There is no disk selected.");
				else if (command == "DETAIL DISK")
				{
					Console.WriteLine("Disk ID: {0}\nStatus : {1}\nRead-only : {2}\nPartition style : {3}",
						disk.Number, disk.Online ? "Online" : "Offline", disk.ReadOnly ? "Yes" : "No", disk.Style);
					foreach (DiskSet.Volume volume in disk.Volumes)
						Console.WriteLine("  Volume {0}", volume.Name);
				}
				else if (command == "ONLINE DISK")
					disk.Online = true;
				else if (command == "ATTRIBUTES DISK CLEAR READONLY")
					disk.ReadOnly = false;
				else if (disk.ReadOnly || !disk.Online)
					return Fail("The disk is write protected or offline.");
				else if (command == "CLEAN")
				{
					disk.Volumes.Clear();
					disk.Style = "";
				}
				else if (command == "CONVERT GPT")
				{
					if (disk.Volumes.Count > 0)
						return Fail("The specified disk is not convertible. Only empty disks can be converted.");
					disk.Style = "GPT";
				}
				else if (command == "CREATE PARTITION PRIMARY")
				{
					Guid id = Guid.NewGuid();
					partition = new DiskSet.Volume(id, ProductData.Folder(System.IO.Path.Combine("Windows", "Volumes", id.ToString())), 0);
					disk.Volumes.Add(partition);
					if (disk.Style == "")
						disk.Style = "MBR";
				}
				else if (command == "FORMAT QUICK FS=NTFS" && partition != null)
				{
					foreach (string entry in Directory.GetFileSystemEntries(partition.Folder))
						if (Directory.Exists(entry))
							Directory.Delete(entry, true);
						else
							File.Delete(entry);
				}
				else
					return Fail("DiskPart did not understand \"" + line + "\" here.");
				Console.WriteLine("DiskPart succeeded: " + command.ToLowerInvariant());
				disks.Save();
			}
			return 0;
		}

		static int Fail(string message)
		{
			Console.WriteLine("DiskPart has encountered an error: " + message);
			return 2;
		}
	}
}
