// Stand-in for the Windows archive attribute, which Mono ignores. As on Windows, a file's archive
// bit is set until it is cleared, and set again when the file changes: the cleared files are kept
// in Windows\ArchiveBits.txt under the data root, a line each holding the file's last-write time
// (ticks) when it was cleared, a tab and its full path.
using System.Collections.Generic;
using System.IO;

namespace WelmeVio.Replicator
{
	internal static class ArchiveBit
	{
		public static bool IsSet(string file)
		{
			long ticks;
			string path = Path.GetFullPath(file);
			return !Cleared().TryGetValue(path, out ticks) || ticks != File.GetLastWriteTimeUtc(path).Ticks;
		}

		public static void Clear(string file)
		{
			string path = Path.GetFullPath(file);
			Dictionary<string, long> cleared = Cleared();
			cleared[path] = File.GetLastWriteTimeUtc(path).Ticks;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, long> entry in cleared)
				lines.Add(entry.Value + "\t" + entry.Key);
			File.WriteAllLines(Store, lines);
		}

		private static string Store { get { return Path.Combine(ProductData.Folder("Windows"), "ArchiveBits.txt"); } }

		private static Dictionary<string, long> Cleared()
		{
			Dictionary<string, long> cleared = new Dictionary<string, long>();
			if (File.Exists(Store))
				foreach (string line in File.ReadAllLines(Store))
					cleared[line.Substring(line.IndexOf('\t') + 1)] = long.Parse(line.Substring(0, line.IndexOf('\t')));
			return cleared;
		}
	}
}
