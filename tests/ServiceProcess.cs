using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Tests
{
	/// <summary>
	/// Runs the programs in bin/ as their users do, each with its own data root.
	/// </summary>
	public sealed class ServiceProcess : IDisposable
	{
		public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
		public readonly string DataRoot = Path.Combine(Path.GetTempPath(), "badata-" + Guid.NewGuid().ToString("N"));
		private readonly string lockFile;
		private Process service;

		public ServiceProcess()
		{
			lockFile = DataRoot + ".lock";
		}

		/// <summary>
		/// Starts the service under mono-service, and waits until it serves.
		/// </summary>
		public void Start()
		{
			Launch();
			Until(() => Log("BackupAssist.log").Contains("Service started"));
		}

		public void Launch()
		{
			service = Process.Start(Info("mono-service", "--no-daemon -d:" + Bin + " -l:" + lockFile + " BackupAssistService.exe", Bin));
		}

		/// <summary>
		/// What the service wrote of a failed engine start.
		/// </summary>
		public static string Failure
		{
			get
			{
				string file = Path.Combine(Bin, "BackupAssistService_Service.txt");
				return File.Exists(file) ? File.ReadAllText(file) : "";
			}
		}

		/// <summary>
		/// Waits up to ten seconds for the condition.
		/// </summary>
		public static void Until(Func<bool> condition)
		{
			for (int i = 0; i < 100 && !condition(); i++)
				Thread.Sleep(100);
		}

		/// <summary>
		/// Sends SIGTERM, as the system does, and waits for the service to end.
		/// </summary>
		public int Stop()
		{
			Process.Start("kill", "-TERM " + service.Id).WaitForExit();
			service.WaitForExit(20000);
			return service.ExitCode;
		}

		public bool HasExited { get { return service.HasExited; } }

		/// <summary>
		/// The exit code of the last program Run, as the shell shows it.
		/// </summary>
		public int ExitCode;

		public string Run(string exe, string args, string workingDirectory)
		{
			using (Process process = Process.Start(Info("mono", Path.Combine(Bin, exe) + " " + args, workingDirectory)))
			{
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				ExitCode = process.ExitCode;
				return output;
			}
		}

		public string Log(string name)
		{
			string file = Path.Combine(DataRoot, "Logs", name);
			return File.Exists(file) ? File.ReadAllText(file) : "";
		}

		private ProcessStartInfo Info(string file, string args, string workingDirectory)
		{
			ProcessStartInfo info = new ProcessStartInfo(file, args);
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.WorkingDirectory = workingDirectory;
			info.EnvironmentVariables["BACKUPASSIST_DATA"] = DataRoot;
			info.EnvironmentVariables["MONO_IOMAP"] = "all";
			return info;
		}

		public void Dispose()
		{
			if (service != null && !service.HasExited)
				Stop();
			if (Directory.Exists(DataRoot))
				Directory.Delete(DataRoot, true);
		}
	}
}
