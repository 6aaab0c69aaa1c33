using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using BackupAssistEBSAddIn;
using Tests.WelmeVio;
using global::WelmeVio.BA.BackupEngines;
using global::WelmeVio.BA.BackupJobs;
using global::WelmeVio.BA.EBS;
using global::WelmeVio.Commands.Remoting;
using global::WelmeVio.Settings;
using Microsoft.EssentialBusinessServer.Console.ObjectModel;
using Xunit;

namespace Tests.EBSAddIn
{
	/// <summary>
	/// The add-in in the console stand-in, as the management server's console: its own service
	/// (job Nightly) and the registered machine BRANCH, "Branch office" (jobs Branch files, run once,
	/// and Weekly), each service with its own data root, IPC port name and TCP port.
	/// </summary>
	public class EBSAddInTests : IDisposable
	{
		private readonly ServiceProcess management = new ServiceProcess(), branch = new ServiceProcess();
		private readonly string source;
		private Form console;

		public EBSAddInTests()
		{
			source = Directory.CreateDirectory(Path.Combine(branch.DataRoot, "source")).FullName;
			File.WriteAllText(Path.Combine(source, "f.txt"), "x");
			branchPort = FreePort();
			Setup(branch, "Branch", branchPort, "Name=Branch files\nSource=" + source + "\nDestination=" + branch.DataRoot + "/b1\nRunNowCount=1\n",
				"Name=Weekly\nSource=" + source + "\nDestination=" + branch.DataRoot + "/b2\n");
			Execution("1.1", BackupExecutionStatus.Completed);
			Setup(management, "Management", FreePort(), "Name=Nightly\nSource=" + source + "\nDestination=" + management.DataRoot + "/a\n");
			BackupAssistEBSAddInServer.Instance.ReloadSettings();
			BackupAssistEBSAddInServer.Instance.RegisteredInstances.Add(new EBSServerInstance("BRANCH", "Branch office", "127.0.0.1", branchPort));
			BackupAssistEBSAddInServer.Instance.SaveSettings();
			EBSRemotingAuthorizer.Instance.ReloadSettings();
			branch.Start();
			management.Start();
		}

		private readonly int branchPort;

		private static int FreePort()
		{
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			return port;
		}

		/// <summary>
		/// The service's settings and jobs; the test then works in its data root.
		/// </summary>
		private void Setup(ServiceProcess service, string portName, int port, params string[] jobs)
		{
			Environment.SetEnvironmentVariable("BACKUPASSIST_DATA", service.DataRoot);
			RemotingSettings.IpcPortName = portName + Guid.NewGuid().ToString("N");
			RemotingSettings.TcpPort = port;
			StaticSettings.Save(typeof(RemotingSettings));
			Directory.CreateDirectory(Path.Combine(service.DataRoot, "Jobs"));
			for (int i = 0; i < jobs.Length; i++)
				File.WriteAllText(Path.Combine(service.DataRoot, "Jobs", (i + 1) + ".job"), jobs[i]);
		}

		private void Execution(string key, BackupExecutionStatus status)
		{
			string root = Environment.GetEnvironmentVariable("BACKUPASSIST_DATA");
			Environment.SetEnvironmentVariable("BACKUPASSIST_DATA", branch.DataRoot);
			BackupJobExecution execution = new BackupJobExecution(key);
			execution.CurrentStatus = status;
			execution.BackupEngine = new BackupEngine { Sources = new[] { source }, DestinationFolder = branch.DataRoot + "/b" };
			execution.SaveSettings();
			Environment.SetEnvironmentVariable("BACKUPASSIST_DATA", root);
		}

		public void Dispose()
		{
			if (console != null)
			{
				console.Close();
				console.Dispose();
			}
			branch.Dispose();
			management.Dispose();
			Environment.SetEnvironmentVariable("BACKUPASSIST_DATA", null);
		}

		private ListView List { get { return Descendants(console).OfType<ListView>().Single(); } }

		private static IEnumerable<Control> Descendants(Control parent)
		{
			foreach (Control child in parent.Controls)
			{
				yield return child;
				foreach (Control grandchild in Descendants(child))
					yield return grandchild;
			}
		}

		/// <summary>
		/// Pumps the console's messages until the rows read as expected (the list is read every 10 s).
		/// </summary>
		private string[] Rows(Func<string[], bool> expected)
		{
			string[] rows = null;
			Pump(() => expected(rows = List.Items.Cast<ListViewItem>().Select(i => string.Join(" | ", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Take(3).Select(s => s.Text))).ToArray()));
			return rows;
		}

		private static void Pump(Func<bool> done)
		{
			for (DateTime end = DateTime.Now.AddSeconds(25); DateTime.Now < end && !done(); Thread.Sleep(50))
				Application.DoEvents();
		}

		/// <summary>
		/// The monitor's rows with their status, and the detail.
		/// </summary>
		private static string[] Monitored(Form monitor)
		{
			return Descendants(monitor).OfType<ListView>().Single().Items.Cast<ListViewItem>().Select(i => i.Text.Trim() + " " + i.SubItems[1].Text)
				.Concat(Descendants(monitor).OfType<Label>().Select(l => l.Text)).ToArray();
		}

		private void Select(string jobName)
		{
			List.Items.Cast<ListViewItem>().First(i => i.Text == jobName).Selected = true;
			Application.DoEvents();
		}

		private Button Task(string name)
		{
			return Descendants(console).OfType<Button>().Single(b => b.Text == name);
		}

		private void ShowConsole()
		{
			console = EBSConsole.Program.CreateForm(typeof(BackupAssistEBSAddinPage).Assembly);
			console.Show();
		}

		[Fact]
		public void ListsBothMachinesJobsByHostAndAStoppedMachineAsAnErrorRow()
		{
			ShowConsole();
			string[] rows = Rows(r => r.Length == 3);
			Assert.Equal(new[] { "Branch files | Completed | Idle", "Weekly | Not run yet | Idle", "Nightly | Not run yet | Idle" }, rows);
			Assert.Equal(new[] { "Branch office Jobs: Jobs running on Branch office", Environment.MachineName + " Jobs: Jobs running on " + Environment.MachineName },
				Descendants(console).OfType<Label>().Where(l => l.Text.Contains("Jobs running")).Select(l => l.Text.Trim()));
			Select("Branch files");
			Assert.Contains("Result: Completed", Descendants(console).OfType<TextBox>().Single().Text);

			branch.Stop();
			rows = Rows(r => r.Any(row => row.StartsWith("The jobs of BRANCH")));
			Assert.Equal(new[] { "The jobs of BRANCH cannot be read from 127.0.0.1:" + branchPort + ". |  | Unreachable", "Nightly | Not run yet | Idle" }, rows);
			Select(List.Items[0].Text);
			Assert.Contains("RemotingException", Descendants(console).OfType<TextBox>().Single().Text);
			Assert.False(Task("Run job now").Visible);
		}

		[Fact]
		public void RunsAJobNowMonitorsARunningOneShowsTheReportAndLaunchesTheConsole()
		{
			// Nightly's second source holds a pipe: its copy waits until the test writes into it.
			string slow = Directory.CreateDirectory(Path.Combine(management.DataRoot, "slow")).FullName;
			Mono.Unix.Native.Syscall.mkfifo(Path.Combine(slow, "pipe"), Mono.Unix.Native.FilePermissions.DEFFILEMODE);
			File.AppendAllText(Path.Combine(management.DataRoot, "Jobs", "1.job"), "Source=" + slow + "\n");
			ShowConsole();
			Rows(r => r.Length == 3);
			using (WindowWatcher watcher = new WindowWatcher("Run now", "Close"))
			{
				watcher.Left.Add(console);
				string report = null;
				string[] running = null, ended = null;
				watcher.Fill = form =>
				{
					report = report ?? Descendants(form).OfType<TextBox>().Select(t => t.Text).FirstOrDefault();
					if (!form.Text.StartsWith("Nightly on "))
						return;
					Pump(() => (running = Monitored(form)).Contains(slow + " Running"));
					File.WriteAllText(Path.Combine(slow, "pipe"), "");
					Pump(() => (ended = Monitored(form)).Contains(form.Text + " Succeeded"));
				};
				Select("Nightly");
				Task("Run job now").PerformClick();
				Rows(r => r.Contains("Nightly | Not run yet | Running"));
				Select("Nightly");
				Task("Monitor running job").PerformClick();
				Assert.Equal(new[] { "Nightly on " + Environment.MachineName + " Running", source + " Succeeded", slow + " Running",
					"Copy " + source + "/f.txt to " + management.DataRoot + "/a/source/f.txt; files copied: 1" }, running);
				Assert.Equal(new[] { "Nightly on " + Environment.MachineName + " Succeeded", source + " Succeeded", slow + " Succeeded",
					"Copy " + slow + "/pipe to " + management.DataRoot + "/a/slow/pipe; files copied: 2" }, ended);
				Assert.Equal("Nightly | Completed | Idle", Rows(r => r.Contains("Nightly | Completed | Idle")).Last());
				Assert.True(File.Exists(Path.Combine(management.DataRoot, "a", "source", "f.txt")));

				Select("Branch files");
				Task("View HTML report").PerformClick();
				Assert.Contains("Result\tCompleted", report);

				File.WriteAllText(Path.Combine(branch.DataRoot, "Jobs", "2.job"), "Name=Weekly\nSource=" + source + "\nDestination=" + branch.DataRoot + "/b2\nRunNowCount=1\n");
				Execution("2.1", BackupExecutionStatus.Running);
				Rows(r => r.Contains("Weekly | Not run yet | Running"));
				Select("Weekly");
				Assert.False(Task("Run job now").Enabled);
				Task("Monitor running job").PerformClick();
				Assert.Equal(new[] { "Run backup now", "Nightly on " + Environment.MachineName, "Backup report", "Weekly on Branch office" }, watcher.Seen);
			}

			Select("Nightly");
			Task("Launch console").PerformClick();
			ServiceProcess.Until(() => Tests.UpgraderV4.UpgraderV4Tests.Console(management.DataRoot).Count > 0);
			List<int> consoles = Tests.UpgraderV4.UpgraderV4Tests.Console(management.DataRoot);
			consoles.ForEach(pid => System.Diagnostics.Process.GetProcessById(pid).Kill());
			Assert.NotEmpty(consoles);
		}

		[Fact]
		public void EditingTheConfigurationHidesAMachineAndSetsTheLockDownCancelReloads()
		{
			ShowConsole();
			Rows(r => r.Length == 3);
			using (WindowWatcher watcher = new WindowWatcher("Cancel"))
			{
				watcher.Left.Add(console);
				watcher.Fill = form => Descendants(form).OfType<CheckBox>().Single().Checked = true;
				Task("Edit addin configuration").PerformClick();
			}
			Assert.False(EBSRemotingAuthorizer.Instance.RestrictToWhiteListedAddresses);

			using (WindowWatcher watcher = new WindowWatcher("OK"))
			{
				watcher.Left.Add(console);
				watcher.Fill = form =>
				{
					Descendants(form).OfType<CheckedListBox>().Single().SetItemChecked(0, false);
					Descendants(form).OfType<CheckBox>().Single().Checked = true;
				};
				Task("Edit addin configuration").PerformClick();
			}
			Assert.Equal(new[] { "Nightly | Not run yet | Idle" }, Rows(r => r.Length == 1));
			BackupAssistEBSAddInServer.Instance.ReloadSettings();
			EBSRemotingAuthorizer.Instance.ReloadSettings();
			Assert.False(BackupAssistEBSAddInServer.Instance.RegisteredInstances.Single().IsEnabled);
			Assert.True(EBSRemotingAuthorizer.Instance.RestrictToWhiteListedAddresses);
		}

		[Fact]
		public void EachTaskAppliesOnlyToTheRowsItCanRunOn()
		{
			EBSServerInstance instance = new EBSServerInstance("PC", "PC", "127.0.0.1", 1);
			BackupJob job = new BackupJob { Id = "1", Name = "Job" };
			BackupJobExecution running = new BackupJobExecution("1.2") { CurrentStatus = BackupExecutionStatus.Running };
			BackupJobExecution finished = new BackupJobExecution("1.1") { CurrentStatus = BackupExecutionStatus.Failed, BackupEngine = new BackupEngine() };
			Func<EBSBackupJob, TaskCondition[]> conditions = row => new[] { row.GetRunJobNowTaskCondition(), row.GetMonitorNowTaskCondition(), row.GetViewHtmlReportTaskCondition(), row.GetLaunchConsoleTaskCondition() };

			Assert.Equal(new[] { TaskCondition.Default, TaskCondition.Disabled, TaskCondition.Disabled, TaskCondition.Default }, conditions(new EBSBackupJob(instance, job, null, null)));
			Assert.Equal(new[] { TaskCondition.Disabled, TaskCondition.Default, TaskCondition.Default, TaskCondition.Default }, conditions(new EBSBackupJob(instance, job, running, finished)));
			Assert.Equal(new[] { TaskCondition.Default, TaskCondition.Disabled, TaskCondition.Default, TaskCondition.Default }, conditions(new EBSBackupJob(instance, job, finished, finished)));
			Assert.Equal(new[] { TaskCondition.NotApplicable, TaskCondition.NotApplicable, TaskCondition.NotApplicable, TaskCondition.Default }, conditions(new EBSBackupJobSummary(instance)));
			Assert.Equal(new[] { TaskCondition.NotApplicable, TaskCondition.NotApplicable, TaskCondition.NotApplicable, TaskCondition.NotApplicable }, conditions(new EBSBackupJobError(instance, new Exception())));
			Assert.Equal("Failed", new EBSBackupJob(instance, job, running, finished).LastResultStatus);
			Assert.Equal("1.2", new EBSBackupJob(instance, job, running, finished).MonitorExecutionKey);
		}

		[Fact]
		public void AMachineWithoutJobsIsASummaryRowAndOneThatCannotBeReachedAnErrorRow()
		{
			foreach (string job in Directory.GetFiles(Path.Combine(management.DataRoot, "Jobs")))
				File.Delete(job);
			Assert.IsType<EBSBackupJobSummary>(EBSServerInstance.ManagementInstance.FetchJobs().Single());
			EBSBackupJobError error = Assert.IsType<EBSBackupJobError>(new EBSServerInstance("GONE", "Gone", "127.0.0.1", FreePort()).FetchJobs().Single());
			Assert.IsType<System.Runtime.Remoting.RemotingException>(error.Exception.InnerException);
		}
	}
}
