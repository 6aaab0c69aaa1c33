using System;
using System.IO;
using System.Threading;
using Tests.BackupAssistManualLauncher;
using Tests.WelmeVio;
using global::WelmeVio.BA.BackupEngines;
using global::WelmeVio.BA.BackupJobs;
using Xunit;

namespace Tests.BAExecutorWinApp
{
	public class BAExecutorTests
	{
		// Saves an execution of a file-copy engine from docs into the folder copy, in the given status.
		private static string SaveExecution(string dataRoot, string key, BackupExecutionStatus status)
		{
			string docs = Directory.CreateDirectory(Path.Combine(dataRoot, "docs")).FullName;
			File.WriteAllText(Path.Combine(docs, "r.txt"), "report");
			BackupJobExecution execution = new BackupJobExecution(key);
			execution.BackupEngine = new BackupEngine { Sources = new[] { docs }, DestinationFolder = Path.Combine(dataRoot, "copy" + key) };
			execution.CurrentStatus = status;
			execution.SaveSettings();
			// The copy is expected under the destination, in a folder named after the source
			// folder.
			return Path.Combine(dataRoot, "copy" + key, "docs", "r.txt");
		}

		private static string Executor(ServiceProcess service, string args)
		{
			return service.Run("BAExecutorWinApp.exe", args, service.DataRoot);
		}

		[Fact]
		public void RunsAPendingExecutionAndClosesOnOneStuckNew()
		{
			using (ServiceProcess service = new ServiceProcess())
			using (new DataRoot(service.DataRoot))
			{
				service.Start();
				string copy = SaveExecution(service.DataRoot, "3.1", BackupExecutionStatus.Pending);
				Executor(service, "3.1");
				Assert.Equal(0, service.ExitCode);
				Assert.Equal(BackupExecutionStatus.Completed, new BackupJobExecution("3.1").CurrentStatus);
				Assert.Equal("report", File.ReadAllText(copy));
				Assert.Contains("Copy " + Path.Combine(service.DataRoot, "docs", "r.txt"), service.Log("BackupAssist.log"));

				// An execution that stays New ends with BAE002 and exit code 0, and nothing is
				// copied.
				copy = SaveExecution(service.DataRoot, "3.2", BackupExecutionStatus.New);
				Executor(service, "3.2");
				Assert.Equal(0, service.ExitCode);
				Assert.Contains("BAExecutorWinApp/BAE002: Error - the backup execution failed to load. Execution key: 3.2", service.Log("BackupAssist.log"));
				Assert.False(File.Exists(copy));
			}
		}

		[Fact]
		public void WaitsForTheExecutionToTurnPendingAndRunsOneInAnotherStatusWithAWarning()
		{
			using (ServiceProcess service = new ServiceProcess())
			using (new DataRoot(service.DataRoot))
			{
				service.Start();
				SaveExecution(service.DataRoot, "4.1", BackupExecutionStatus.New);
				// The execution turns Pending two seconds after the executor starts, so the
				// executor has to wait at least that long and then run it. The join makes sure the
				// second save is done before the status is read.
				Thread later = new Thread(() => { Thread.Sleep(2000); SaveExecution(service.DataRoot, "4.1", BackupExecutionStatus.Pending); });
				later.Start();
				Executor(service, "4.1");
				later.Join();
				Assert.Equal(BackupExecutionStatus.Completed, new BackupJobExecution("4.1").CurrentStatus);

				// An execution in another status, here Failed, is still run. It only logs the
				// BAE001 warning.
				SaveExecution(service.DataRoot, "4.2", BackupExecutionStatus.Failed);
				Executor(service, "4.2");
				Assert.Contains("BAE001: Warning - the backup execution status is not 'pending' as expected. The status is Failed for execution 4.2", service.Log("BackupAssist.log"));
				Assert.Equal(BackupExecutionStatus.Completed, new BackupJobExecution("4.2").CurrentStatus);
			}
		}

		[Fact]
		public void TestsTheConnectionOrTimesOutWithoutTheStartedProcess()
		{
			using (ServiceProcess service = new ServiceProcess())
			{
				service.Start();
				string config = Path.Combine(Directory.CreateDirectory(Path.Combine(service.DataRoot, "Temp")).FullName, "TestConnection.config");
				// Process 1 always exists on Linux, so the started process counts as alive.
				File.WriteAllText(config, "Destination=" + service.DataRoot + "\nStartedProcessId=1\n");
				Executor(service, "TC");
				Assert.Contains("TestCompleted=True", File.ReadAllText(config));
				Assert.Contains("TestDetails=The destination " + service.DataRoot + " can be reached and written.", File.ReadAllText(config));

				File.WriteAllText(config, "Destination=" + Path.Combine(service.DataRoot, "missing") + "\nStartedProcessId=1\n");
				// The key "tc" is accepted in either case.
				Executor(service, "tc");
				Assert.Contains("TestDetails=Could not find a part of the path", File.ReadAllText(config));

				// A destination that may not be written (sysfs, even for root), or none, fails as well.
				File.WriteAllText(config, "Destination=/sys\nStartedProcessId=1\n");
				Executor(service, "tc");
				Assert.Contains("TestDetails=Access to the path \"/sys/TestConnection.tmp\" is denied.", File.ReadAllText(config));
				File.WriteAllText(config, "StartedProcessId=1\n");
				Executor(service, "tc");
				Assert.Contains("TestDetails=The test names no destination.", File.ReadAllText(config));

				// Without StartedProcessId the details hold the TimeoutException message.
				File.WriteAllText(config, "Destination=" + service.DataRoot + "\n");
				Executor(service, "tc");
				Assert.Contains("TestDetails=" + new TimeoutException().Message, File.ReadAllText(config));
			}
		}

		[Fact]
		public void ANetOnlyJobRelaunchesTheExecutorOnceAndTheRelaunchRunsIt()
		{
			using (ServiceProcess service = new ServiceProcess())
			using (new DataRoot(service.DataRoot))
			{
				string copy = ManualLauncherTests.WriteJob(service.DataRoot, "2", "NetOnlyIDUserName=backup\nNetOnlyIDPassword=secret\nNetOnlyIDDomain=OFFICE\n");
				service.Start();
				ManualLauncherTests.Launch("2", "-u");
				BackupJobExecution execution = ManualLauncherTests.Finished("2.1");
				Assert.Equal(BackupExecutionStatus.Completed, execution.CurrentStatus);
				Assert.NotEqual(0, execution.ExecutorProcessId);
				// A relaunch shows up as an executor process id that differs from the one the
				// service launched.
				Assert.NotEqual(execution.ServiceLaunchedProcessId, execution.ExecutorProcessId);
				Assert.Equal("report", File.ReadAllText(Path.Combine(copy, "r.txt")));
			}
		}

		[Fact]
		public void NoArgumentOrABadKeyPrintsUsage()
		{
			using (ServiceProcess service = new ServiceProcess())
			{
				Directory.CreateDirectory(service.DataRoot);
				// An empty argument, a single number, three parts, letters and an extra word all
				// get the usage text and exit code 1.
				foreach (string args in new[] { "", "1", "1.2.3", "a.b", "1.2 x" })
				{
					Assert.StartsWith("Usage: BAExecutor <execution key> | tc" + Environment.NewLine + "where <execution key> is <job key>.<job seq>, eg '1.2'" + Environment.NewLine, Executor(service, args));
					Assert.Equal(1, service.ExitCode);
				}
			}
		}

		[Fact]
		public void ExecutionKeysAreTwoWholeNumbers()
		{
			Assert.Equal("1.2", new ExecutionKey("1.2").Key);
			// Leading zeros are dropped, so "01.02" becomes "1.2". A sign, an empty part or a
			// third part is a FormatException.
			Assert.Equal("1.2", new ExecutionKey("01.02").Key);
			foreach (string bad in new[] { "", "1", "1.", ".2", "1.2.3", "a.2", "-1.2" })
				Assert.Throws<FormatException>(() => new ExecutionKey(bad));
		}
	}
}
