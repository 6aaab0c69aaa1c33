// Stand-in for the Windows service control manager of the backup product's service: the service
// is this project's 002 under mono-service, one for each data root (BACKUPASSIST_DATA in its
// environment). Start runs this data root's (its lock file Windows\BAService.lock under the data
// root), Stop sends it SIGTERM; both wait up to the timeout given, in seconds.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace WelmeVio.BA.ServiceProcess
{
	public enum BAServiceType
	{
		BackupAssist
	}

	public static class BAService
	{
		public static void ServiceStart(BAServiceType service, int timeout)
		{
			if (RunningServices().Count > 0)
				return;
			string bin = AppDomain.CurrentDomain.BaseDirectory;
			Process.Start(new ProcessStartInfo("mono-service", "--no-daemon -d:" + bin + " -l:" + Path.Combine(ProductData.Folder("Windows"), "BAService.lock") + " BackupAssistService.exe") { UseShellExecute = false });
			Wait(() => RunningServices().Count > 0, timeout, "start");
		}

		public static void ServiceStop(BAServiceType service, int timeout)
		{
			List<int> running = RunningServices();
			if (running.Count == 0)
				throw new InvalidOperationException("The service BackupAssist is not running.");
			foreach (int pid in running)
				Mono.Unix.Native.Syscall.kill(pid, Mono.Unix.Native.Signum.SIGTERM);
			Wait(() => RunningServices().Count == 0, timeout, "stop");
		}

		/// <summary>
		/// The process ids of the running service of this data root.
		/// </summary>
		private static List<int> RunningServices()
		{
			List<int> running = new List<int>();
			foreach (string process in Directory.GetDirectories("/proc"))
			{
				int pid;
				string commandLine, root = null;
				try
				{
					commandLine = File.ReadAllText(Path.Combine(process, "cmdline"));
					if (!int.TryParse(Path.GetFileName(process), out pid) || !commandLine.Contains("mono-service") || !commandLine.Contains("BackupAssistService.exe"))
						continue;
					foreach (string variable in File.ReadAllText(Path.Combine(process, "environ")).Split('\0'))
						if (variable.StartsWith("BACKUPASSIST_DATA="))
							root = variable.Substring("BACKUPASSIST_DATA=".Length);
				}
				catch (Exception)
				{
					continue;
				}
				if (ProductData.RootFor(root) == ProductData.Root)
					running.Add(pid);
			}
			return running;
		}

		private static void Wait(Func<bool> done, int timeout, string what)
		{
			DateTime until = DateTime.UtcNow.AddSeconds(timeout);
			while (!done())
			{
				if (DateTime.UtcNow > until)
					throw new System.ServiceProcess.TimeoutException("The service BackupAssist did not " + what + " in " + timeout + " seconds.");
				Thread.Sleep(250);
			}
		}
	}
}
