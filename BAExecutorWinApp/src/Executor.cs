using System;
using System.Threading;
using System.Windows.Forms;
using WelmeVio.Activities;
using WelmeVio.BA.BackupJobs;
using WelmeVio.BA.Daemons.Core;
using WelmeVio.Logging;

namespace BAExecutorWinApp
{
	/// <summary>
	/// Runs an execution's backup engine on a worker thread, saving its status as it goes and
	/// reporting its progress to the service as the activity of the execution's key, and tells the
	/// owner form on its own thread when it is done.
	/// </summary>
	public class Executor
	{
		public event ExecutionCompleteEventHandler ExecutionComplete;

		private BackupJobExecution execution;
		private Control owner;

		public Executor(BackupJobExecution execution, Control owner)
		{
			this.execution = execution;
			this.owner = owner;
		}

		public void Initialize()
		{
			execution.CurrentStatus = BackupExecutionStatus.Running;
			execution.SaveSettings();
		}

		/// <summary>
		/// Starts the run and returns at once.
		/// </summary>
		public void RunAsync()
		{
			Thread worker = new Thread(Run);
			worker.IsBackground = true;
			worker.Start();
		}

		private void Run()
		{
			bool succeeded = false;
			try
			{
				ServerSideActivity activity = FlexibleBADaemonProxy.Instance.Activities.CreateServerSideActivity(execution.ExecutionKey, "Execution " + execution.ExecutionKey);
				activity.Start();
				succeeded = execution.BackupEngine.Run(activity);
				activity.End(succeeded ? ActivityStatus.Completed : ActivityStatus.Failed);
			}
			catch (Exception ex)
			{
				EventLog.LogError(ErrorLevel.Error, "BAExecutorWinApp", "BAE003", "The backup failed: " + ex);
			}
			execution.CurrentStatus = succeeded ? BackupExecutionStatus.Completed : BackupExecutionStatus.Failed;
			execution.SaveSettings();
			owner.BeginInvoke(new MethodInvoker(delegate
			{
				if (ExecutionComplete != null)
					ExecutionComplete(this, new ExecutionCompleteEventArgs(execution.CurrentStatus));
			}));
		}
	}
}
