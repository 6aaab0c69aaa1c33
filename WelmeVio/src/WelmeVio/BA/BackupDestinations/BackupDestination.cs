using System;
using WelmeVio.BA.BackupSchemes;

namespace WelmeVio.BA.BackupDestinations
{
	/// <summary>
	/// Where a job's backups go, and by which scheme.
	/// </summary>
	[Serializable]
	public class BackupDestination
	{
		public string Path;
		public BackupScheme BackupScheme = new BackupScheme();
	}
}
