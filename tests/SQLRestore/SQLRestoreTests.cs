/*
 * Runs the restore example's Restore and Backup actions against a SqlServer.exe process started
 * under mono on a free loopback port, whose data folder holds a login file and a Sales.mdf reading
 * "v1". The constructor points a ServerSelectionContainer at that server with the sa/secret logon
 * and uses the backups folder as its search folder. Run starts an action, waits for its
 * ActionComplete event and then waits for ActionInProgress to clear. Backup writes backup files
 * under the names BackupFileSpecification gives, and Steps and Log read the activity row keyed by
 * server name plus database. The static savedDirectories list is cleared in both the constructor
 * and Dispose, so a folder added by one test is not seen by the next.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Tests.WelmeVio;
using global::WelmeVio.Activities;
using global::WelmeVio.DB;
using global::WelmeVio.DB.MSSql;
using global::WelmeVio.Settings;
using global::WelmeVio.UserId;
using SQLRestore;
using Xunit;

namespace Tests.SQLRestore
{
	/// <summary>
	/// The restore wizard's part (SQLRestoreExample) against the SQL Server stand-in, which holds the
	/// database Sales ("v1") and the login sa/secret; backups go to the search folder.
	/// </summary>
	public class SQLRestoreTests : IDisposable
	{
		private readonly DataRoot root = new DataRoot();
		private readonly Process server;
		private readonly string serverName;
		/// <summary>
		/// data is the folder handed to the server process, and the tests read Sales.mdf and
		/// Sales.state there to see what a restore left. backups is the search folder that Backup
		/// and the backup action write into.
		/// </summary>
		private readonly string data, backups;
		private readonly ServerSelectionContainer container;
		private readonly SynchronizationContext context = SynchronizationContext.Current;

		public SQLRestoreTests()
		{
			data = Directory.CreateDirectory(Path.Combine(root.Path, "server")).FullName;
			backups = Directory.CreateDirectory(Path.Combine(root.Path, "backups")).FullName;
			// The login line matches the LogonUPD used below. The "v1" content is what a backup
			// copies and what a failed restore must put back.
			File.WriteAllText(Path.Combine(data, "logins.txt"), "sa secret\n");
			File.WriteAllText(Path.Combine(data, "Sales.mdf"), "v1");
			// Binding to port 0 lets the system pick a free port. The listener is stopped at once
			// so the server process can bind that port.
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			server = Process.Start(new ProcessStartInfo("mono", Path.Combine(ServiceProcess.Bin, "SqlServer.exe") + " " + port + " " + data) { UseShellExecute = false });
			// The same host,port string is the key prefix of the activity rows and the server
			// folder in backup file names.
			serverName = "localhost," + port;
			// Tries to connect up to 50 times. The Sleep sits in the loop's increment, so it runs
			// only after a failed try, which gives about five seconds in all; the loop ends
			// without error if the server never answers.
			for (int i = 0; i < 50; i++, Thread.Sleep(100))
				try { new TcpClient("127.0.0.1", port).Close(); break; } catch (SocketException) { }
			ServerSelectionContainer.savedDirectories.Clear();
			container = new ServerSelectionContainer(new MSSqlDb());
			container.ServerToRestore = serverName;
			container.Auth = container.SqlDb.GetAuth(new LogonUPD("sa", "secret", ""));
			container.AddDirectories(backups);
			// The worker's completion comes on a pool thread, as in a program without a window.
			SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
		}

		public void Dispose()
		{
			SynchronizationContext.SetSynchronizationContext(context);
			ServerSelectionContainer.savedDirectories.Clear();
			server.Kill();
			server.WaitForExit();
			root.Dispose();
		}

		/// <summary>
		/// Subscribes to ActionComplete before starting the action so the event cannot be missed.
		/// It waits up to 30 seconds for the event, then up to five more seconds for
		/// ActionInProgress to clear, and returns the results the event carried; a timeout fails
		/// the test instead of hanging it.
		/// </summary>
		private ActionResults Run(Action<ServerSelectionContainer, string> action, string database)
		{
			ActionResults results = null;
			ManualResetEvent done = new ManualResetEvent(false);
			container.ActionComplete += (sender, e) => { results = e; done.Set(); };
			action(container, database);
			Assert.True(done.WaitOne(30000));
			// The action's lock is released just after the event.
			Assert.True(SpinWait.SpinUntil(() => !container.ActionInProgress, 5000));
			return results;
		}

		private string Backup(string kind, string time, string contents)
		{
			// A date such as "20200103" parses to midnight, so the file becomes
			// Sales_20200103000000_Log.bak in the server's folder, as the restore log check
			// expects. The text after the header line is what a restore should leave in Sales.mdf.
			string file = BackupFileSpecification.Create(backups, serverName, "Sales", kind, DateTime.ParseExact(time, "yyyyMMdd", null)).BackupFilename;
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, "SQLSERVER BACKUP Sales\n" + contents);
			return file;
		}

		private ActivityStatus[] Steps(string database = "Sales")
		{
			return ((ActivityCollection)container.Activities[serverName + database]).Cast<Activity>().Select(a => a.Status).ToArray();
		}

		// The log of the database's row, as the activity monitor shows it.
		private string Log(string database = "Sales")
		{
			object progress = container.Activities[serverName + database].Detail;
			return (string)progress.GetType().GetProperty("Log").GetValue(progress);
		}

		[Fact]
		public void AWrongPasswordBringsTheLogonBackAndTheSearchFoldersAreKept()
		{
			using (WindowWatcher watcher = new WindowWatcher("OK"))
			{
				// Dialogs without text boxes are left as they are. The first logon dialog gets the
				// password "wrong" and later ones get "secret".
				watcher.Fill = form =>
				{
					TextBox[] boxes = form.Controls.OfType<TextBox>().ToArray();
					if (boxes.Length == 0)
						return;
					boxes[0].Text = "sa";
					boxes[1].Text = watcher.Seen.Count == 1 ? "wrong" : "secret";
				};
				container.Auth = null;
				Assert.True(container.Authenticate());
				Assert.Equal(3, watcher.Seen.Count);
			}
			Exception error;
			Assert.True(container.SqlDb.TestConnection(serverName, container.Auth, out error));

			// Clearing the list and loading it back from settings shows that the folder added in
			// the constructor was saved, not only held in memory.
			ServerSelectionContainer.savedDirectories.Clear();
			StaticSettings.Load(typeof(ServerSelectionContainer));
			Assert.Equal(new object[] { backups }, ServerSelectionContainer.savedDirectories.ToArray());
		}

		[Fact]
		public void ListsTheMasterBackupsAndWhetherTheServerHasBackups()
		{
			Assert.False(container.IsBackupFileAvailableForServer());
			string master = BackupFileSpecification.Create(backups, serverName, "master", "Full", new DateTime(2020, 1, 2, 3, 4, 5)).BackupFilename;
			Directory.CreateDirectory(Path.GetDirectoryName(master));
			File.WriteAllText(master, "");
			// This .bak file does not follow the naming pattern, and it must not show up among the
			// selections below.
			File.WriteAllText(Path.Combine(Path.GetDirectoryName(master), "notes.bak"), "");
			container.ServerToRestore = serverName;

			Assert.True(container.IsBackupFileAvailableForServer());
			Assert.Equal(new[] { new DateTime(2020, 1, 2, 3, 4, 5) + " - " + serverName }, container.GetMasterDatabaseSelections().Select(s => s.ToString()));
		}

		[Fact]
		public void RestoresTheBackupFilesInOrderAfterASafetyBackupWithTheServersLog()
		{
			Backup("Full", "20200101", "v0");
			Backup("Full", "20200102", "v2");
			Backup("Log", "20200103", "v3");
			// There are two full backups and one log backup. Reading "v3" from Sales.mdf
			// afterwards shows the log backup was applied last.
			ActionResults results = Run(SQLRestoreExample.Program.Restore, "Sales");

			// The finished row keeps its log.
			Assert.True(results.Success, results.Database.Condition.AdditionalInfo);
			Assert.Contains("Restoring " + backups + "/" + serverName + "/Sales_20200103000000_Log.bak to Sales", Log());
			Assert.Contains("RESTORE LOG successfully processed", Log());
			Assert.Equal("v3", File.ReadAllText(Path.Combine(data, "Sales.mdf")));
			Assert.False(File.Exists(Path.Combine(data, "Sales.state")));
			// A restore has four steps, and on success the last one is skipped. The broken-backup
			// test shows that same step completing when a restore fails.
			Assert.Equal(new[] { ActivityStatus.Completed, ActivityStatus.Completed, ActivityStatus.Completed, ActivityStatus.Skipped }, Steps());
			Assert.Equal(ActivityStatus.Completed, container.Activities[serverName + "Sales"].Status);
			Assert.Empty(Directory.GetFiles(backups, "*.safety", SearchOption.AllDirectories));
		}

		[Fact]
		public void ABrokenBackupFailsTheRestoreAndTheSafetyBackupIsRestored()
		{
			Backup("Full", "20200102", "v2");
			// The log backup's text is overwritten without the backup header line, so restoring it
			// fails.
			File.WriteAllText(Backup("Log", "20200103", ""), "not a backup");
			ActionResults results = Run(SQLRestoreExample.Program.Restore, "Sales");

			Assert.False(results.Success);
			Assert.Contains("is incorrectly formed", results.Database.Condition.AdditionalInfo);
			Assert.Equal("v1", File.ReadAllText(Path.Combine(data, "Sales.mdf")));
			Assert.Equal(new[] { ActivityStatus.Completed, ActivityStatus.Completed, ActivityStatus.Failed, ActivityStatus.Completed }, Steps());
			Assert.Equal(ActivityStatus.Failed, container.OverallActivityStatus);

			// The worst status stays after a later success.
			Assert.True(Run(SQLRestoreExample.Program.Backup, "Sales").Success);
			Assert.Equal(ActivityStatus.Failed, container.OverallActivityStatus);
		}

		[Fact]
		public void BacksUpADatabaseIntoTheSearchFolderWithItsProgress()
		{
			// While the server reports, the row and its backup step run.
			ActivityStatus[] running = null;
			((MSSqlDb)container.SqlDb).SqlMessage += (sender, e) => running = running ?? new[] { container.Activities[serverName + "Sales"].Status }.Concat(Steps()).ToArray();
			Assert.True(Run(SQLRestoreExample.Program.Backup, "Sales").Success);
			Assert.Equal(new[] { ActivityStatus.Running, ActivityStatus.Running, ActivityStatus.NotStarted }, running);
			Assert.Equal(new[] { ActivityStatus.Completed, ActivityStatus.Skipped }, Steps());
			Assert.Equal(ActivityStatus.Completed, container.Activities[serverName + "Sales"].Status);
			Assert.Contains("BACKUP DATABASE successfully processed", Log());
			// Single fails unless the backup action wrote exactly one file that matches the naming
			// pattern.
			BackupFileSpecification backup = BackupFileSpecification.FindAll(new[] { backups }).Single();
			Assert.Equal(serverName, backup.Server);
			Assert.Equal("Full", backup.Kind);
			Assert.Equal("SQLSERVER BACKUP Sales\nv1", File.ReadAllText(backup.BackupFilename));
			// For a database the server does not have, the first step fails and the second is
			// skipped.
			Assert.False(Run(SQLRestoreExample.Program.Backup, "Missing").Success);
			Assert.Equal(new[] { ActivityStatus.Failed, ActivityStatus.Skipped }, Steps("Missing"));
		}

		[Fact]
		public void DatabaseRowsShowNameStatusAndWhetherTheDatabaseWorks()
		{
			File.WriteAllText(Path.Combine(data, "Old.mdf"), "");
			// A .state file reading RESTORING gives Old that status. Sales has no .state file and
			// is reported ONLINE.
			File.WriteAllText(Path.Combine(data, "Old.state"), "RESTORING");
			SqlDatabase[] databases = ((MSSqlDb)container.SqlDb).GetDatabases(serverName, container.Auth);
			Assert.Equal(new[] { "Old RESTORING", "Sales ONLINE" }, databases.Select(d => d.Name + " " + d.Status.Description));
			Color[] icons = databases.Select(d =>
			{
				using (DatabaseListItemControl row = new DatabaseListItemControl(d))
				{
					// Ordering by t != d.Name puts the name label first, because false sorts
					// before true.
					Assert.Equal(new[] { d.Name, d.Status.Description }, row.Controls.OfType<Label>().Select(l => l.Text).OrderBy(t => t != d.Name));
					return ((Bitmap)row.Controls.OfType<PictureBox>().Single().Image).GetPixel(8, 2);
				}
			}).ToArray();
			Assert.True(icons[0].R > 200 && icons[0].G > 150 && icons[0].B < 50);
			Assert.True(icons[1].G > icons[1].R);
		}

		[Fact]
		public void BackupFileNamesGiveServerDatabaseTimeAndKind()
		{
			// The folder SRV$SQL_1 gives the server SRV\SQL_1, with $ in place of the backslash.
			// The database my_db keeps its underscore, because the 14-digit time and the kind are
			// taken from the end of the name.
			BackupFileSpecification spec = new BackupFileSpecification("/b/SRV$SQL_1/my_db_20200102030405_Log.bak");
			Assert.Equal(@"SRV\SQL_1", spec.Server);
			Assert.Equal("my_db", spec.Database);
			Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), spec.BackupDateTime);
			Assert.Equal("Log", spec.Kind);
			Assert.Equal("/b/SRV$SQL_1", spec.Path);
			Assert.Equal(spec.BackupFilename, BackupFileSpecification.Create("/b", @"SRV\SQL_1", "my_db", "Log", spec.BackupDateTime).BackupFilename);
			// A four-digit time instead of fourteen digits is rejected.
			Assert.Throws<FormatException>(() => new BackupFileSpecification("/b/SRV/my_db_2020_Full.bak"));
		}
	}
}
