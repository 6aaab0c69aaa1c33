using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WelmeVio.Activities;
using WelmeVio.BA.Activities.Controls;
using WelmeVio.BA.BackupJobs;
using WelmeVio.BA.EBS;

namespace WelmeVio.Forms
{
	/// <summary>
	/// Follows a running execution of a job on a machine's service, reading it again each second:
	/// its steps and detail as its run reports them to the service, until it ends.
	/// </summary>
	public class MonitorForm : Form
	{
		private readonly ActivityMonitor monitor = new ActivityMonitor { Dock = DockStyle.Fill };
		private readonly Timer timer = new Timer { Interval = 1000 };
		private readonly ActivityCollection root = new ActivityCollection("root", "");
		private EBSServerInstance instance;
		private string jobName;
		private Guid executionGuid;
		private string executionKey;
		private ActivityCollection execution;

		public MonitorForm()
		{
			Text = "Monitor running job";
			ClientSize = new Size(480, 240);
			StartPosition = FormStartPosition.CenterParent;
			Button close = new Button { Text = "Close", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
			CancelButton = close;
			Controls.Add(monitor);
			Controls.Add(close);
			timer.Tick += delegate { Follow(); };
		}

		/// <summary>
		/// Throws when the machine has no such running execution.
		/// </summary>
		public void SetActivity(string computerName, string computerDescription, string jobName, Guid executionGuid)
		{
			instance = new[] { EBSServerInstance.ManagementInstance }.Concat(BackupAssistEBSAddInServer.Instance.RegisteredInstances)
				.First(i => i.ComputerName == computerName);
			this.jobName = jobName;
			this.executionGuid = executionGuid;
			Text = jobName + " on " + computerDescription;
			execution = root.AddActivityCollection("execution", jobName + " on " + computerDescription);
			if (!Follow())
				throw new InvalidOperationException(jobName + " is not running on " + computerName);
			monitor.BindToActivity(root);
			timer.Start();
		}

		/// <summary>
		/// Shows the execution's status; false once it is no longer the job's running execution.
		/// </summary>
		private bool Follow()
		{
			EBSBackupJob job = instance.FetchJobs().FirstOrDefault(j => j.JobName == jobName);
			bool running = job != null && job.MonitorExecutionGuid == executionGuid;
			if (running)
				executionKey = job.MonitorExecutionKey;
			if (executionKey != null)
				Show(instance.FetchActivity(executionKey));
			if (running)
			{
				execution.Start();
				return true;
			}
			if (job != null && job.IsLastReportAvailable)
				execution.End(job.LastResultStatus == BackupExecutionStatus.Completed.ToString() ? ActivityStatus.Completed : ActivityStatus.Failed);
			timer.Stop();
			return false;
		}

		/// <summary>
		/// Shows the steps and the detail that the run reported.
		/// </summary>
		private void Show(Activity reported)
		{
			if (reported == null)
				return;
			execution.Detail = reported.Detail;
			foreach (Activity step in (ActivityCollection)reported)
			{
				Activity shown = execution[step.Key] ?? execution.AddActivityAtomic(step.Key, step.Description);
				if (step.Status == ActivityStatus.Running)
					shown.Start();
				else if (step.Status != ActivityStatus.NotStarted)
					shown.End(step.Status);
			}
		}

		public void Reset()
		{
			timer.Stop();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				timer.Dispose();
			base.Dispose(disposing);
		}
	}
}
