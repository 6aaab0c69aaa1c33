using System;
using System.IO;

namespace WelmeVio.IO
{
	/// <summary>
	/// Extensions for the standard System.IO.Directory class.
	/// </summary>
	[Serializable]
	public class DirectoryEx
	{

		/// <summary>
		/// Creates the directory together with any missing parent directories.
		/// </summary>
		public static void CreateEntireDirectory(string dir)
		{
			// Backslashes are the only separator the split below understands, so forward slashes
			// are normalised first.
			dir = dir.Replace('/','\\');

			if (Directory.Exists(dir))
				return;

			// Fast path when only the last segment is missing.
			if (Directory.Exists(Path.GetDirectoryName(dir)))
			{
				Directory.CreateDirectory(dir);
			}
			else
			{
				bool isRelative = true;

				if (Path.IsPathRooted(dir))
					isRelative = false;

				string cd = string.Empty;
				// A share's root \\server\share spans four segments, a drive's one.
				int rootSegments = dir.StartsWith(@"\\") ? 4 : 1;
				
				foreach (string path in dir.Split('\\'))
				{
					if (isRelative == false)
					{
						// The root segments of a rooted path already exist, so they are only
						// remembered with a trailing separator.
						cd += path + '\\';
						isRelative = --rootSegments == 0;
					}
					else
					{
						cd += path;

						// A file sitting where a segment should be cannot become a directory, so
						// creation stops here.
						if (File.Exists(cd))
							throw new ArgumentException("Pre-existing file passed as dir argument to CreateEntireDirectory", "dir");
						else if (!Directory.Exists(cd))
							Directory.CreateDirectory(cd);
						
						cd += '\\';
					}
				}
			}
		}
	}
}
