using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SQLRestore;
using WelmeVio.BA.Activities.Controls;
using WelmeVio.DB;
using WelmeVio.DB.MSSql;

namespace SQLRestoreExample
{
	/// <summary>
	/// An example caller of the SQLRestore library, the restore wizard's part: logs in to the
	/// server, shows its databases, its master backups and whether backups exist for it in the
	/// saved search folders, and restores or backs up one database with its progress.
	/// </summary>
	public class Program
	{
		[STAThread]
		static int Main(string[] args)
		{
			int verb = Array.FindIndex(args, a => a == "-restore" || a == "-backup");
			if (args.Length == 0 || verb == 0 || verb + 1 == args.Length)
				return Usage();
			ServerSelectionContainer container = new ServerSelectionContainer(new MSSqlDb());
			container.ServerToRestore = args[0];
			for (int i = 1; i + 1 < args.Length; i += 2)
				if (args[i] == "-dir" && !container.SavedDirectories.Contains(args[i + 1]))
					container.AddDirectories(args[i + 1]);
			// An action needs a search folder to back up into or restore from.
			if (verb > 0 && container.SavedDirectories.Count == 0)
				return Usage();
			if (verb > 0 && args[verb] == "-restore" && BackupFiles(container, args[verb + 1]).Count == 0)
			{
				Console.Error.WriteLine("There are no backup files of " + args[verb + 1] + " in the search folders.");
				return 1;
			}
			if (!container.Authenticate())
				return 1;
			Form form = CreateForm(container);
			bool success = true;
			container.ActionComplete += (sender, e) => success = e.Success;
			if (verb > 0)
				form.Shown += delegate
				{
					if (args[verb] == "-restore")
						Restore(container, args[verb + 1]);
					else
						Backup(container, args[verb + 1]);
				};
			Application.Run(form);
			container.Cleanup();
			return success ? 0 : 1;
		}

		private static int Usage()
		{
			Console.Error.WriteLine("SQLRestoreExample <server> [-dir <search folder>]... [-restore <database> | -backup <database>]");
			return 2;
		}

		/// <summary>
		/// The window: the server's databases and backups, and the progress of what runs.
		/// </summary>
		public static Form CreateForm(ServerSelectionContainer container)
		{
			Form form = new Form { Text = "Restore SQL databases: " + container.ServerToRestore, ClientSize = new Size(640, 520) };
			FlowLayoutPanel databases = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 120, FlowDirection = FlowDirection.TopDown, AutoScroll = true };
			foreach (SqlDatabase database in ((MSSqlDb)container.SqlDb).GetDatabases(container.ServerToRestore, container.Auth))
				databases.Controls.Add(new DatabaseListItemControl(database));
			ListBox masters = new ListBox { Dock = DockStyle.Top, Height = 60 };
			masters.Items.AddRange(container.GetMasterDatabaseSelections());
			Label status = new Label { Dock = DockStyle.Top, Height = 90,
				Text = "Search folders: " + string.Join(", ", container.SavedDirectories.Cast<string>()) + "\nBackups for this server: " + (container.IsBackupFileAvailableForServer() ? "yes" : "no") };
			ActivityMonitor monitor = new ActivityMonitor { Dock = DockStyle.Fill };
			container.ActionBegin += (sender, name) => form.BeginInvoke((Action)(() => monitor.BindToActivity(container.Activities)));
			// A failed restore's result, how the revert after it went, and the server's message.
			container.ActionComplete += (sender, e) => form.BeginInvoke((Action)(() => status.Text += "\n" + e.Database.DatabaseName + ": " + e.Message
				+ (e.Success ? "" : (e.Database.ResultMessage == e.Message ? "" : " " + e.Database.ResultMessage) + " " + e.Database.Condition.AdditionalInfo)));
			form.Controls.AddRange(new Control[] { monitor, status, masters, databases });
			return form;
		}

		/// <summary>
		/// Restores the database from its latest full backup and the backups after it, found in
		/// the search folders.
		/// </summary>
		public static void Restore(ServerSelectionContainer container, string database)
		{
			List<BackupFileSpecification> files = BackupFiles(container, database);
			int full = files.FindLastIndex(f => f.Kind == "Full");
			SQLRestorePair pair = new SQLRestorePair((MSSqlDb)container.SqlDb, container.ServerToRestore, database,
				(string)container.SavedDirectories[0], files.Skip(Math.Max(full, 0)).ToArray());
			container.SQLRestorePairs = new[] { pair };
			container.GenerateActivities();
			container.RestorePair(pair);
		}

		private static List<BackupFileSpecification> BackupFiles(ServerSelectionContainer container, string database)
		{
			return BackupFileSpecification.FindAll(container.SavedDirectories.Cast<string>())
				.Where(f => string.Equals(f.Server, container.ServerToRestore, StringComparison.OrdinalIgnoreCase) && f.Database == database).ToList();
		}

		/// <summary>
		/// Backs the database up into the first search folder.
		/// </summary>
		public static void Backup(ServerSelectionContainer container, string database)
		{
			SQLRestorePair pair = new SQLRestorePair((MSSqlDb)container.SqlDb, container.ServerToRestore, database, (string)container.SavedDirectories[0]);
			container.SQLRestorePairs = new[] { pair };
			container.GenerateActivities();
			container.BackupPair(pair);
		}
	}
}
