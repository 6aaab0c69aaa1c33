using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using WelmeVio.IO;

namespace MountToolLib.Providers.VHD
{
	/// <summary>
	/// The folders of a Windows image backup: &lt;root&gt;\WindowsImageBackup\&lt;Computer&gt;\...
	/// </summary>
	public static class VHDBackupHelper
	{
		public const string WindowsImageBackupFolder = "WindowsImageBackup";

		public static bool DirectoryExists(string path)
		{
			return Directory.Exists(Drive.ToLocal(path));
		}

		public static bool FolderHasContents(string path)
		{
			return Directory.EnumerateFileSystemEntries(Drive.ToLocal(path)).Any();
		}

		/// <summary>
		/// The number of computers with an image under the path.
		/// </summary>
		public static int NumberOfComputersImagedInPath(string path)
		{
			string images = System.IO.Path.Combine(Drive.ToLocal(path), WindowsImageBackupFolder);
			return Directory.Exists(images) ? Directory.GetDirectories(images).Length : 0;
		}

		/// <summary>
		/// The backup root of a path in or at its WindowsImageBackup folder, e.g. E:\ for
		/// E:\WindowsImageBackup\SERVER1; other paths are returned as they are.
		/// </summary>
		public static string TrimWindowsImageBackupFolderFromPath(string path)
		{
			string root = Regex.Replace(path, @"[\\/]" + WindowsImageBackupFolder + @"([\\/].*)?$", "", RegexOptions.IgnoreCase);
			return root.EndsWith(":") ? root + @"\" : root;
		}
	}
}
