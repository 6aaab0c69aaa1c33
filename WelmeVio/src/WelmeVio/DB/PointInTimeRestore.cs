using System;
using System.Collections.Generic;
using System.Linq;

namespace WelmeVio.DB
{
	/// <summary>
	/// Restore of databases to a point in time from the backups found in the search directories.
	/// </summary>
	public class PointInTimeRestore
	{
		private readonly List<string> searchDirectories = new List<string>();

		public void AddSearchDirectory(string directory)
		{
			searchDirectories.Add(directory);
		}

		public void RemoveSearchDirectory(string directory)
		{
			searchDirectories.Remove(directory);
		}

		public bool IsBackupFileAvailableForServer(string server)
		{
			return BackupFileSpecification.FindAll(searchDirectories).Any(spec => string.Equals(spec.Server, server, StringComparison.OrdinalIgnoreCase));
		}
	}
}
