using System;
using System.Drawing;
using System.Net;
using WelmeVio.BA.BackupJobs;
using WelmeVio.BA.BackupReporting;
using WelmeVio.BA.BackupSchemes;
using WelmeVio.BA.Images;
using Microsoft.EssentialBusinessServer.Console.ObjectModel;

namespace WelmeVio.BA.EBS
{
	/// <summary>
	/// A job of a machine's service as the console shows it: its latest execution (running while
	/// New, Pending or Running) and the report of its last finished one.
	/// </summary>
	public class EBSBackupJob
	{
		protected readonly EBSServerInstance instance;
		private readonly BackupJob job;
		private readonly BackupJobExecution latest;
		private readonly BackupJobExecution lastFinished;

		public EBSBackupJob(EBSServerInstance instance, BackupJob job, BackupJobExecution latest, BackupJobExecution lastFinished)
		{
			this.instance = instance;
			this.job = job;
			this.latest = latest;
			this.lastFinished = lastFinished;
		}

		public bool IsGroupedDisplay { get; set; }

		public string ComputerName { get { return instance.ComputerName; } }
		public string ComputerDescription { get { return instance.Description; } }
		public virtual string JobName { get { return job.Name; } }
		public string Key { get { return job == null ? "" : job.Id; } }
		public string FullDisplayName { get { return ComputerDescription + ": " + JobName; } }

		/// <summary>
		/// The job's name; in a list not grouped by computer, with the computer's.
		/// </summary>
		public string DisplayName { get { return IsGroupedDisplay ? JobName : FullDisplayName; } }

		private bool IsRunning { get { return latest != null && latest != lastFinished; } }

		public string MonitorExecutionKey { get { return IsRunning ? latest.ExecutionKey : null; } }
		public string LastCompletedExecutionKey { get { return lastFinished == null ? null : lastFinished.ExecutionKey; } }

		/// <summary>
		/// Names the running execution (from its key, as the monitor finds it).
		/// </summary>
		public Guid MonitorExecutionGuid
		{
			get { return IsRunning ? new Guid(System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(ComputerName + "." + latest.ExecutionKey))) : Guid.Empty; }
		}

		public virtual string LastResultStatus { get { return lastFinished == null ? "Not run yet" : lastFinished.CurrentStatus.ToString(); } }
		public virtual string OverallStatus { get { return IsRunning ? latest.CurrentStatus.ToString() : "Idle"; } }
		public virtual string MethodDescription { get { return "File copy"; } }
		public virtual string DestinationDescription { get { return job.Destination.Path; } }
		public virtual string SchemeDescription { get { return "Run on demand"; } }

		public Icon EnabledIcon { get { return ProductIcons.GetIcon(ProductIconsType.BackupAssist); } }
		public Icon EngineIcon { get { return IconEx.GetIconFromImage(MenuImages.GetImage(MenuImagesType16.FolderBig)); } }
		public Icon DestinationIcon { get { return IconEx.GetIconFromImage(MenuImages.GetImage(MenuImagesType16.FirePublFolderIconColor)); } }
		public Icon SchemeIcon { get { return IconEx.GetIconFromImage(MenuImages.GetImage(MenuImagesType16.StatusBarDot)); } }
		public Icon OverallStatusIcon { get { return IsRunning ? IconEx.GetIconFromImage(MenuImages.GetImage(MenuImagesType16.StatusBarDot)) : null; } }

		public Icon LastResultIcon
		{
			get
			{
				return lastFinished == null ? null : IconEx.GetIconFromImage(ResultImages.GetImage(lastFinished.CurrentStatus == BackupExecutionStatus.Completed ? BackupReportStatus.Success : BackupReportStatus.Error));
			}
		}

		public bool IsLastReportAvailable { get { return lastFinished != null; } }

		/// <summary>
		/// The report of the last finished execution: the job, the result, what was copied where.
		/// </summary>
		public string LastPlainTextReport
		{
			get
			{
				if (lastFinished == null)
					return null;
				return string.Format("Job: {0}\nComputer: {1}\nExecution: {2}\nResult: {3}\nSources: {4}\nDestination: {5}",
					JobName, ComputerDescription, lastFinished.ExecutionKey, lastFinished.CurrentStatus,
					string.Join(", ", lastFinished.BackupEngine.Sources), lastFinished.BackupEngine.DestinationFolder);
			}
		}

		/// <summary>
		/// The same report as an HTML page.
		/// </summary>
		public string LastReport
		{
			get
			{
				if (lastFinished == null)
					return null;
				string rows = "";
				foreach (string line in LastPlainTextReport.Split('\n'))
					rows += "<tr><th>" + WebUtility.HtmlEncode(line.Substring(0, line.IndexOf(':'))) + "</th><td>" + WebUtility.HtmlEncode(line.Substring(line.IndexOf(':') + 2)) + "</td></tr>";
				return "<html><head><title>" + WebUtility.HtmlEncode(JobName) + "</title></head><body><h1>Backup report</h1><table>" + rows + "</table></body></html>";
			}
		}

		public virtual TaskCondition GetLaunchConsoleTaskCondition()
		{
			return TaskCondition.Default;
		}

		public virtual TaskCondition GetRunJobNowTaskCondition()
		{
			return IsRunning ? TaskCondition.Disabled : TaskCondition.Default;
		}

		public virtual TaskCondition GetViewHtmlReportTaskCondition()
		{
			return IsLastReportAvailable ? TaskCondition.Default : TaskCondition.Disabled;
		}

		public virtual TaskCondition GetMonitorNowTaskCondition()
		{
			return IsRunning ? TaskCondition.Default : TaskCondition.Disabled;
		}

		/// <summary>
		/// The job's argument for the manual launcher: its id.
		/// </summary>
		public string GetManualLauncherArgument()
		{
			return Key;
		}

		/// <summary>
		/// Asks to confirm, then starts the job on its machine's service.
		/// </summary>
		public bool RunNow(out string message)
		{
			RunNowConfiguration configuration;
			message = null;
			try
			{
				if (!job.Destination.BackupScheme.RunNow(false, out configuration, false))
					return false;
				instance.Jobs.UpdateJobForRunNow(job, configuration.RunNowTime, out message);
				return true;
			}
			catch (Exception e)
			{
				message = e.Message;
				return false;
			}
		}
	}
}
