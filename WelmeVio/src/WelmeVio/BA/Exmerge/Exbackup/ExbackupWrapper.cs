using System.IO;

namespace WelmeVio.BA.Exmerge.Exbackup
{
	/// <summary>
	/// Reading the output of exbackup.exe.
	/// </summary>
	public static class ExbackupWrapper
	{
		/// <summary>
		/// Adds what the reader has now to line; true once a newline ends it. False when nothing more
		/// is there now, with a partial line left in line.
		/// </summary>
		public static bool ReadLine(TextReader reader, ref string line)
		{
			int c;
			while ((c = reader.Read()) != -1)
			{
				if (c == '\n')
				{
					line = line ?? "";
					return true;
				}
				if (c != '\r')
					line += (char)c;
			}
			return false;
		}
	}
}
