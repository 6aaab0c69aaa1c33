using System;
using System.Collections.Generic;
using WelmeVio.BA.BackupJobs;
using WelmeVio.Commands.Remoting;

namespace WelmeVio.BA.Daemons.Core
{
	/// <summary>
	/// The jobs of the backup daemon.
	/// </summary>
	public class JobsProxy
	{
		private ICommandInvoker invoker;

		internal JobsProxy(ICommandInvoker invoker)
		{
			this.invoker = invoker;
		}

		public BackupJob FetchJob(string jobId)
		{
			return (BackupJob)invoker.Invoke(FlexibleBADaemonProxy.Command("FetchJob", jobId));
		}

		/// <summary>
		/// Records a run now of the job, which the service then starts.
		/// </summary>
		public List<BackupJob> FetchJobs()
		{
			return (List<BackupJob>)invoker.Invoke(FlexibleBADaemonProxy.Command("FetchJobs"));
		}

		public BackupJobExecution FetchExecution(string executionKey)
		{
			return (BackupJobExecution)invoker.Invoke(FlexibleBADaemonProxy.Command("FetchExecution", executionKey));
		}

		public void UpdateJobForRunNow(BackupJob job, DateTime runNowTime, out string statusMessage)
		{
			statusMessage = (string)invoker.Invoke(FlexibleBADaemonProxy.Command("UpdateJobForRunNow", job, runNowTime));
		}
	}
}
