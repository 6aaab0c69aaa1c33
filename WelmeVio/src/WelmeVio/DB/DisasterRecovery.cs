using System;
using System.Collections.Generic;
using System.Linq;

namespace WelmeVio.DB
{
	/// <summary>
	/// Recovery of a SQL server from its master database's backups, found in the directories.
	/// </summary>
	public class DisasterRecovery
	{
		private readonly string server;
		private readonly List<string> directories = new List<string>();

		public DisasterRecovery(ISqlDb sqlDb, string server)
		{
			this.server = server;
		}

		public void AddDirectory(string directory)
		{
			directories.Add(directory);
		}

		public void RemoveDirectory(string directory)
		{
			directories.Remove(directory);
		}

		/// <summary>
		/// The files of the server's master database backups, oldest first.
		/// </summary>
		public string[] MasterBackups
		{
			get
			{
				return BackupFileSpecification.FindAll(directories)
					.Where(spec => string.Equals(spec.Server, server, StringComparison.OrdinalIgnoreCase) && spec.Database.Equals("master", StringComparison.OrdinalIgnoreCase))
					.Select(spec => spec.BackupFilename).ToArray();
			}
		}
	}
}
