using System;
using System.Collections.Generic;
using WelmeVio.Activities;
using WelmeVio.BA.BackupJobs;
using WelmeVio.BA.Daemons.Core;
using WelmeVio.Commands.Remoting;

namespace WelmeVio.BA.EBS
{
	/// <summary>
	/// A machine whose service's jobs the console shows: the management server (this machine), or
	/// one registered with it, reached at its address and TCP port.
	/// </summary>
	[Serializable]
	public class EBSServerInstance
	{
		public readonly string ComputerName;
		public readonly string Description;
		public readonly string Address;
		public readonly int TcpPort;
		public bool IsEnabled = true;

		public EBSServerInstance(string computerName, string description, string address, int tcpPort)
		{
			ComputerName = computerName;
			Description = description;
			Address = address;
			TcpPort = tcpPort;
		}

		public static EBSServerInstance ManagementInstance
		{
			get
			{
				RemotingSettings.Read();
				return new EBSServerInstance(Environment.MachineName, Environment.MachineName, "127.0.0.1", RemotingSettings.TcpPort);
			}
		}

		internal JobsProxy Jobs
		{
			get { return Proxy.Jobs; }
		}

		private FlexibleBADaemonProxy Proxy
		{
			get { return new FlexibleBADaemonProxy(new BADaemonCommandInvoker(new TcpConnectionSpecification(Address, TcpPort))); }
		}

		/// <summary>
		/// The activity that a run of the execution reports to the machine's service, with its
		/// steps and detail; null when there is none.
		/// </summary>
		public Activity FetchActivity(string executionKey)
		{
			return Proxy.Activities.FetchActivity(executionKey);
		}

		/// <summary>
		/// The jobs of the machine's service, each with its latest and its last finished execution;
		/// a summary row when it has none, and an error row when it cannot be asked. Never throws.
		/// </summary>
		public List<EBSBackupJob> FetchJobs()
		{
			List<EBSBackupJob> rows = new List<EBSBackupJob>();
			try
			{
				JobsProxy jobs = Jobs;
				foreach (BackupJob job in jobs.FetchJobs())
				{
					BackupJobExecution latest = null, lastFinished = null;
					for (int run = job.RunNowCount; run > 0 && run >= job.RunNowCount - 1 && lastFinished == null; run--)
					{
						BackupJobExecution execution = jobs.FetchExecution(job.Id + "." + run);
						latest = latest ?? execution;
						if (execution.CurrentStatus == BackupExecutionStatus.Completed || execution.CurrentStatus == BackupExecutionStatus.Failed)
							lastFinished = execution;
					}
					rows.Add(new EBSBackupJob(this, job, latest, lastFinished));
				}
				if (rows.Count == 0)
					rows.Add(new EBSBackupJobSummary(this));
			}
			catch (Exception e)
			{
				rows.Clear();
				rows.Add(new EBSBackupJobError(this, new ApplicationException("The jobs of " + ComputerName + " cannot be read from " + Address + ":" + TcpPort + ".", e)));
			}
			return rows;
		}
	}
}
