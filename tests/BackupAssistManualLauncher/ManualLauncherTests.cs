using System;
using System.Diagnostics;
using System.IO;
using Tests.WelmeVio;
using global::WelmeVio.BA.BackupJobs;
using Xunit;

namespace Tests.BackupAssistManualLauncher
{
	public class ManualLauncherTests
	{
		private static readonly string Failure = "Communication with the BackupAssist service failed.  Please make sure that the service is running.";

		// A job copying the folder docs (a file and a subfolder) into the folder backup.
		internal static string WriteJob(string dataRoot, string id, string extraLines)
		{
			string docs = Directory.CreateDirectory(Path.Combine(dataRoot, "docs", "sub")).Parent.FullName;
			File.WriteAllText(Path.Combine(docs, "r.txt"), "report");
			File.WriteAllText(Path.Combine(docs, "sub", "d.txt"), "deep");
			Directory.CreateDirectory(Path.Combine(dataRoot, "Jobs"));
			string backup = Path.Combine(dataRoot, "backup" + id);
			File.WriteAllText(Path.Combine(dataRoot, "Jobs", id + ".job"), "Name=Documents\nSource=" + docs + "\nDestination=" + backup + "\n" + extraLines);
			return Path.Combine(backup, "docs");
		}

		internal static void Launch(params string[] args)
		{
			new global::BackupAssistManualLauncher.Program(args).Main();
		}

		// Waits for the execution to finish and its executor processes to end.
		internal static BackupJobExecution Finished(string key)
		{
			BackupJobExecution execution = new BackupJobExecution(key);
			ServiceProcess.Until(() =>
			{
				execution.LoadSettings();
				return execution.CurrentStatus == BackupExecutionStatus.Completed || execution.CurrentStatus == BackupExecutionStatus.Failed;
			});
			foreach (int pid in new[] { execution.ServiceLaunchedProcessId, execution.ExecutorProcessId })
				ServiceProcess.Until(() => { try { return Process.GetProcessById(pid).HasExited; } catch (ArgumentException) { return true; } });
			return execution;
		}

		private static string JobFile(ServiceProcess service, string id)
		{
			return File.ReadAllText(Path.Combine(service.DataRoot, "Jobs", id + ".job"));
		}

		[Fact]
		public void UnattendedRunIsRecordedAndTheServiceRunsItThroughTheExecutor()
		{
			using (ServiceProcess service = new ServiceProcess())
			using (new DataRoot(service.DataRoot))
			{
				string copy = WriteJob(service.DataRoot, "1", "");
				service.Start();
				Launch("1", "-u");
				Assert.Contains("RunNowCount=1", JobFile(service, "1"));

				BackupJobExecution execution = Finished("1.1");
				Assert.Equal(BackupExecutionStatus.Completed, execution.CurrentStatus);
				Assert.Equal("deep", File.ReadAllText(Path.Combine(copy, "sub", "d.txt")));
				Assert.Throws<ArgumentException>(() => Process.GetProcessById(execution.ServiceLaunchedProcessId));
			}
		}

		[Fact]
		public void AttendedRunShowsTheRunNowDialogAndCancelRunsNothing()
		{
			using (ServiceProcess service = new ServiceProcess())
			using (new DataRoot(service.DataRoot))
			{
				WriteJob(service.DataRoot, "1", "");
				service.Start();
				using (WindowWatcher watcher = new WindowWatcher("Cancel"))
				{
					Launch("1");
					Assert.Equal(new[] { "Run backup now" }, watcher.Seen);
				}
				Assert.DoesNotContain("RunNowCount", JobFile(service, "1"));

				using (WindowWatcher watcher = new WindowWatcher("Run now"))
					Launch("1", "-d");
				Assert.Contains("RunNowCount=1", JobFile(service, "1"));
				Assert.Equal(BackupExecutionStatus.Completed, Finished("1.1").CurrentStatus);
			}
		}

		[Fact]
		public void AShortFlagShowsUsageAndAnUnknownJobOrNoServiceShowsTheFailure()
		{
			using (ServiceProcess service = new ServiceProcess())
			using (new DataRoot(service.DataRoot))
			using (WindowWatcher watcher = new WindowWatcher("OK"))
			{
				Launch("1", "-u");
				WriteJob(service.DataRoot, "1", "");
				service.Start();
				Launch("1", "-u", "x");
				Launch("7", "-u");
				Assert.Equal(new[] { Failure + "\n\nConnection refused", "Invalid parameter.\n-u : unattended\n-d : don't disable scheduled backup\n-i : unattended and don't disable scheduled backup",
					Failure + "\n\nCould not find file \"" + Path.Combine(service.DataRoot, "Jobs", "7.job") + "\"" }, watcher.Seen);
				Assert.DoesNotContain("RunNowCount", JobFile(service, "1"));
			}
		}

		[Fact]
		public void LongAndSlashFlagsAreReadByTheirFirstTwoLetters()
		{
			using (ServiceProcess service = new ServiceProcess())
			using (new DataRoot(service.DataRoot))
			using (WindowWatcher watcher = new WindowWatcher("Cancel"))
			{
				WriteJob(service.DataRoot, "1", "");
				service.Start();
				Launch("1", "-unattended");
				Launch("1", "/I");
				Launch("1", "/d");
				Assert.Equal(new[] { "Run backup now" }, watcher.Seen);
				Assert.Contains("RunNowCount=2", JobFile(service, "1"));
				Finished("1.1");
				Finished("1.2");
			}
		}
	}
}
