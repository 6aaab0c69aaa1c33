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
	/// Follows a running execution of a job on a machine's service, reading it again each second.
	/// </summary>
	public class MonitorForm : Form
	{
		private readonly ActivityMonitor monitor = new ActivityMonitor { Dock = DockStyle.Fill };
		private readonly Timer timer = new Timer { Interval = 1000 };
		private readonly ActivityCollection root = new ActivityCollection("root", "");
		private EBSServerInstance instance;
		private string jobName;
		private Guid executionGuid;
		private Activity execution;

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
			execution = root.AddActivityAtomic("execution", jobName + " on " + computerDescription);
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
			if (job != null && job.MonitorExecutionGuid == executionGuid)
			{
				execution.Start();
				return true;
			}
			if (job != null && job.IsLastReportAvailable)
				execution.End(job.LastResultStatus == BackupExecutionStatus.Completed.ToString() ? ActivityStatus.Completed : ActivityStatus.Failed);
			timer.Stop();
			return false;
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
