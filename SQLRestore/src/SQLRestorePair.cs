using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WelmeVio;
using WelmeVio.DB;
using WelmeVio.DB.MSSql;

namespace SQLRestore
{
	/// <summary>
	/// One database of a SQL server and the backup files to restore it from, oldest first; or the
	/// folder to back it up into. No action throws: each returns whether it succeeded and leaves
	/// what happened in ResultMessage and Condition.
	/// </summary>
	public class SQLRestorePair : IBackupFilenameRemapper
	{
		private readonly MSSqlDb db;
		private readonly string backupFolder;
		private readonly BackupFileSpecification[] files;
		private readonly Dictionary<string, string> maps = new Dictionary<string, string>();

		public SQLRestorePair(MSSqlDb db, string instanceName, string databaseName, string backupFolder, params BackupFileSpecification[] files)
		{
			this.db = db;
			InstanceName = instanceName;
			DatabaseName = databaseName;
			this.backupFolder = backupFolder;
			this.files = files;
			Condition = new RestoreCondition();
		}

		public string InstanceName { get; private set; }
		public string DatabaseName { get; private set; }
		public string ResultMessage { get; private set; }
		public RestoreCondition Condition { get; private set; }

		/// <summary>
		/// The names of the backup files, without their folders.
		/// </summary>
		public string[] Files { get { return files.Select(f => Path.GetFileName(f.BackupFilename)).ToArray(); } }

		/// <summary>
		/// The folders that the server reads or writes backups in: the backup files' and the
		/// server's folder under the backup folder.
		/// </summary>
		public string[] LocalDirectories
		{
			get { return files.Select(f => f.Path).Concat(new[] { ServerFolder }).Distinct().ToArray(); }
		}

		private string ServerFolder { get { return Path.GetDirectoryName(BackupFileSpecification.Create(backupFolder, InstanceName, DatabaseName, "Full", DateTime.MinValue).BackupFilename); } }

		/// <summary>
		/// The server reaches the local directory under the mapped one.
		/// </summary>
		public void AddMap(string localDirectory, string mappedDirectory)
		{
			maps[localDirectory] = mappedDirectory;
		}

		public string RemapBackupFilename(BackupFileSpecification spec)
		{
			return Remap(spec.BackupFilename);
		}

		/// <summary>
		/// A full backup into the server's folder under the backup folder.
		/// </summary>
		public bool Backup(ISqlAuth auth)
		{
			return Run("Backup", () => db.Backup(InstanceName, auth, DatabaseName,
				Remap(BackupFileSpecification.Create(backupFolder, InstanceName, DatabaseName, "Full", DateTimeEx.Now).BackupFilename)));
		}

		/// <summary>
		/// A full backup to return to should the restore fail; file is where it lies.
		/// </summary>
		public bool BackupForRevertingChanges(ISqlAuth auth, out string file)
		{
			string safety = Path.Combine(ServerFolder, DatabaseName + "_" + Guid.NewGuid().ToString("N") + ".safety");
			file = "";
			if (!Run("Safety backup", () => db.Backup(InstanceName, auth, DatabaseName, Remap(safety))))
				return false;
			file = safety;
			return true;
		}

		/// <summary>
		/// Restores every backup file in order.
		/// </summary>
		public bool Restore(ISqlAuth auth)
		{
			return Run("Restore", () => db.Restore(InstanceName, auth, DatabaseName, files, this));
		}

		/// <summary>
		/// Restores the database from the safety backup.
		/// </summary>
		public bool RevertChanges(ISqlAuth auth, string file)
		{
			return Run("Revert", () => db.Restore(InstanceName, auth, DatabaseName, Remap(file)));
		}

		private string Remap(string file)
		{
			string mapped;
			return maps.TryGetValue(Path.GetDirectoryName(file), out mapped) ? Path.Combine(mapped, Path.GetFileName(file)) : file;
		}

		private bool Run(string action, Action work)
		{
			try
			{
				Directory.CreateDirectory(ServerFolder);
				work();
				ResultMessage = string.Format("{0} of {1} succeeded.", action, DatabaseName);
				return true;
			}
			catch (Exception e)
			{
				ResultMessage = string.Format("{0} of {1} failed.", action, DatabaseName);
				Condition.AdditionalInfo = e.Message;
				return false;
			}
		}
	}
}
