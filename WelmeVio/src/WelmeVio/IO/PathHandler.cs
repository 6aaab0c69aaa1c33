using System.IO;

namespace WelmeVio.IO
{
	/// <summary>
	/// Comparisons of paths.
	/// </summary>
	public static class PathHandler
	{
		/// <summary>
		/// True when the path is the folder, or lies under it.
		/// </summary>
		public static bool IsSubdirectoryOf(string path, string folder)
		{
			string inner = Path.GetFullPath(Drive.ToLocal(path)).TrimEnd('/');
			string outer = Path.GetFullPath(Drive.ToLocal(folder)).TrimEnd('/');
			return inner == outer || inner.StartsWith(outer + "/");
		}

		/// <summary>
		/// True for a full path: from a drive (C:\), a share (\\server) or the root (/).
		/// </summary>
		public static bool IsPathRooted(string path)
		{
			return System.Text.RegularExpressions.Regex.IsMatch(path, @"^([A-Za-z]:[\\/]|\\\\|/)");
		}

		/// <summary>
		/// The path with a network drive's letter replaced by the share it is mapped to, e.g.
		/// \\nas\backup\sql for Z:\sql; other paths are returned as they are.
		/// </summary>
		public static string GetUNCPathFromMappedDrive(string path)
		{
			string share = path.Length >= 2 && path[1] == ':' ? Drive.GetDriveRemoteName(path[0]) : "";
			return share == "" ? path : share + path.Substring(2);
		}

		/// <summary>
		/// The name without the characters a Windows file name may not hold.
		/// </summary>
		public static string SanitizePath(string name)
		{
			return System.Text.RegularExpressions.Regex.Replace(name, @"[\x00-\x1f""*/:<>?\\|]", "");
		}
	}
}
