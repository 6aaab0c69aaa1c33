using System;
using System.IO;

namespace WelmeVio.BA.Exmerge.Exbackup
{
	/// <summary>
	/// Records that exbackup.exe ended, with its exit code and time, in a log file of the restore folder.
	/// </summary>
	public class ExbackupCompletion
	{
		public ExbackupCompletion(string restoreDir, string logFileName, int exitCode)
		{
			File.AppendAllText(Path.Combine(restoreDir, logFileName),
				string.Format("{0:yyyy-MM-dd HH:mm:ss} exbackup finished with exit code {1}{2}", DateTimeEx.Now, exitCode, Environment.NewLine));
		}
	}
}
