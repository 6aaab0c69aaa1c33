using System;
using System.Collections.Generic;
using System.IO;

namespace WelmeVio.BackupAssist.Setup
{
	/// <summary>
	/// Carries the settings and jobs of version 4/5 over to version 6, once.
	/// </summary>
	public class BackupAssistV4Migrator
	{
		private readonly BackupAssistRegistry registry;
		private readonly V4DataFinder finder;

		/// <summary>
		/// What the upgrade left for the user to look at: the jobs that version 6 already had.
		/// </summary>
		public readonly List<string> Notes = new List<string>();

		public BackupAssistV4Migrator(BackupAssistRegistry registry, V4DataFinder finder)
		{
			this.registry = registry;
			this.finder = finder;
		}

		/// <summary>
		/// True when version 4/5 settings are there and every one of them can be read.
		/// </summary>
		public bool HasSettingsAvailable
		{
			get
			{
				if (!Directory.Exists(finder.SettingsFolder) || Directory.GetFiles(finder.SettingsFolder, "*.settings").Length == 0)
					return false;
				try
				{
					foreach (string file in Directory.GetFiles(finder.SettingsFolder, "*.settings"))
						Daemons.Settings.SettingsCommandDaemon.ReadFile(file);
					return true;
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Copies each setting into the version 6 store, and the jobs beside the version 6 jobs; a job
		/// that version 6 already has is left alone and noted.
		/// </summary>
		public void PerformUpgrade()
		{
			foreach (string file in Directory.GetFiles(finder.SettingsFolder, "*.settings"))
				Daemons.Settings.SettingsCommandDaemon.Write(Path.GetFileNameWithoutExtension(file), Daemons.Settings.SettingsCommandDaemon.ReadFile(file));
			if (Directory.Exists(finder.JobsFolder))
				foreach (string job in Directory.GetFiles(finder.JobsFolder, "*.job"))
				{
					string target = Path.Combine(ProductData.Folder("Jobs"), Path.GetFileName(job));
					if (File.Exists(target))
						Notes.Add("The job " + Path.GetFileName(job) + " was not carried over: version 6 already has a job " + Path.GetFileName(job) + ".");
					else
						File.Copy(job, target);
				}
		}

		public bool HasMigrated
		{
			get { return registry.GetValue("V4SettingsMigrated") == "true"; }
			set { registry.SetValue("V4SettingsMigrated", value ? "true" : "false"); }
		}
	}
}
