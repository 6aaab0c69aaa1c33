// Stand-in for the Windows drives (GetLogicalDrives, GetDriveType, WNetGetConnection,
// GetVolumeInformation): Linux has folders, not drives. Drives and network shares are the lines
// "<root> <target>" of Windows\Drives.txt under the data root, the target a local folder or a
// share: "E: /media/usb" is a fixed drive, "\\nas\backup /srv/backup" a share, and
// "Z: \\nas\backup" a network drive mapped to it. Windows paths under them map to the folders.
using System;
using System.Collections.Generic;
using System.IO;

namespace WelmeVio.IO
{
	public static class Drive
	{
		/// <summary>
		/// This system's roots, and the drives of the map.
		/// </summary>
		public static List<string> GetLogicalDrives()
		{
			List<string> drives = new List<string>(Environment.GetLogicalDrives());
			foreach (KeyValuePair<string, string> drive in Map())
				if (!drive.Key.StartsWith(@"\\"))
					drives.Add(drive.Key + @"\");
			return drives;
		}

		public static DriveType GetDriveType(string root)
		{
			string target;
			if (root.StartsWith("/"))
				return Directory.Exists(root) ? DriveType.DRIVE_FIXED : DriveType.DRIVE_NO_ROOT_DIR;
			if (!Map().TryGetValue(root.TrimEnd('\\'), out target))
				return DriveType.DRIVE_NO_ROOT_DIR;
			return target.StartsWith(@"\\") ? DriveType.DRIVE_REMOTE : DriveType.DRIVE_FIXED;
		}

		/// <summary>
		/// The share a network drive is mapped to.
		/// </summary>
		public static string GetDriveRemoteName(char letter)
		{
			string target;
			return Map().TryGetValue(char.ToUpperInvariant(letter) + ":", out target) && target.StartsWith(@"\\") ? target : "";
		}

		/// <summary>
		/// The name of the folder behind the drive.
		/// </summary>
		public static string GetDriveLabel(char letter)
		{
			return Path.GetFileName(ToLocal(letter + @":\").TrimEnd('/'));
		}

		/// <summary>
		/// Where a Windows path is found on this system; other paths stay as they are.
		/// </summary>
		public static string ToLocal(string path)
		{
			foreach (KeyValuePair<string, string> drive in Map())
				if (path.StartsWith(drive.Key, StringComparison.OrdinalIgnoreCase)
					&& (path.Length == drive.Key.Length || path[drive.Key.Length] == '\\'))
					return ToLocal(drive.Value.TrimEnd('\\') + path.Substring(drive.Key.Length)).Replace('\\', '/');
			return path;
		}

		/// <summary>
		/// Maps the root (E: or \\server\share) to the target, or removes it when the target is null.
		/// </summary>
		internal static void SetMapping(string root, string target)
		{
			string file = Path.Combine(ProductData.Folder("Windows"), "Drives.txt");
			List<string> lines = new List<string>(File.Exists(file) ? File.ReadAllLines(file) : new string[0]);
			lines.RemoveAll(line => line.Trim().StartsWith(root + " ", StringComparison.OrdinalIgnoreCase));
			if (target != null)
				lines.Add(root + " " + target);
			File.WriteAllLines(file, lines.ToArray());
		}

		internal static Dictionary<string, string> Map()
		{
			Dictionary<string, string> map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			string file = Path.Combine(ProductData.Root, "Windows", "Drives.txt");
			if (File.Exists(file))
				foreach (string line in File.ReadAllLines(file))
					if (line.Trim().IndexOf(' ') > 0)
						map[line.Trim().Substring(0, line.Trim().IndexOf(' '))] = line.Trim().Substring(line.Trim().IndexOf(' ') + 1).Trim();
			return map;
		}
	}
}
