/*
 * Shows backup jobs as rows in a console page, grouped by host computer, with icon columns, a
 * details pane and task links. The framework calls CreateContent, which builds the column set once
 * and passes that same collection to BackupAssistEBSAddinListProvider and to PageContent, along
 * with the groupings, the tasks and GetDetails. The static constructor runs LocalizedSettings.Load
 * before any instance exists. The instance constructor sets up the remoting client and the logging
 * and settings proxies before any content is built. Rows of type EBSBackupJobError are handled
 * apart throughout: an error icon, no other icons, and exception details in place of a report.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using WelmeVio.BA.BackupReporting;
using WelmeVio.BA.Daemons;
using WelmeVio.BA.Daemons.Core;
using WelmeVio.BA.EBS;
using WelmeVio.BA.Images;
using WelmeVio.Commands.Remoting;
using WelmeVio.Daemons.Settings;
using WelmeVio.Daemons.StandardLogging;
using WelmeVio.Forms;
using WelmeVio.Globalization;
using WelmeVio.Preferences;
using WelmeVio.Runtime.Remoting;
using WelmeVio.Windows.Forms;
using Microsoft.EssentialBusinessServer.Console.ObjectModel;

namespace BackupAssistEBSAddIn
{
	public class BackupAssistEBSAddinPage : Page
	{
		/// <summary>
		/// Each [LocalizedSetting] field starts with its English text and is read at the moment of
		/// use, after the static constructor has passed this type to LocalizedSettings.Load.
		/// </summary>
		[LocalizedSetting] private static string lsHostComputer = "Host Computer";
		[LocalizedSetting] private static string lsEditAddinConfiguration = "Edit addin configuration";
		[LocalizedSetting] private static string lsHideOrShowRegisteredBackupAssistInstancesAndOpti = "Hide or show registered BackupAssist instances, and optionally enable/disable further remote registrations.";
		[LocalizedSetting] private static string lsLaunchConsole = "Launch console";
		[LocalizedSetting] private static string lsLaunchTheMainBackupAssistConsoleToAddOrEditJobsV = "Launch the main BackupAssist console to add or edit jobs, view a job's report history or the BackupAssist event logs, or make other configuration changes.";
		[LocalizedSetting] private static string lsRunJobNow = "Run job now";
		[LocalizedSetting] private static string lsRunTheSpecifiedJobRightNowAfterChoosingTheDetail = "Run the specified job right now, after choosing the details for the run.";
		[LocalizedSetting] private static string lsViewHTMLReport = "View HTML report";
		[LocalizedSetting] private static string lsViewTheLatestHTMLReportForThisJob = "View the latest HTML report for this job.";
		[LocalizedSetting] private static string lsMonitorRunningJob = "Monitor running job";
		[LocalizedSetting] private static string lsReviewTheProgressOfTheCurrentlyExecutingJob = "Review the progress of the currently executing job.";
		[LocalizedSetting] private static string lsLastResult = "Last Result";
		[LocalizedSetting] private static string lsRunStatus = "Run Status";
		[LocalizedSetting] private static string lsMethod = "Method";
		[LocalizedSetting] private static string lsDestination = "Destination";
		[LocalizedSetting] private static string lsScheme = "Scheme";
		[LocalizedSetting] private static string lsJobName = "Job Name";
		[LocalizedSetting] private static string lsBackupAssistEBSAddInTabName = "BackupAssist";
		[LocalizedSetting] private static string lsBackupAssistEBSAddInTabDescription = "BackupAssist job list";
		[LocalizedSetting] private static string lsFailedToMonitorExceptionMessageFormat = "Failed to monitor this activity. The job may not have started yet, or it may have just finished.";
		[LocalizedSetting] private static string lsExceptionDetailsGroupName = "Exception details";
		[LocalizedSetting] private static string lsLatestReportGroupName = "Latest Report";
		[LocalizedSetting] private static string lsHTMLReportNote = "An HTML version of this report can be accessed through the link on the right.";
		/// <summary>
		/// These two are the format strings GetObjectListGroup fills with a single argument,
		/// ComputerDescription, in {0}. For a host described as SRV01 they give the group name
		/// "SRV01 Jobs" and the description "Jobs running on SRV01".
		/// </summary>
		[LocalizedSetting, LocalizedSettingVerification(1)] private static string lsServerGroupNameFormat = "{0} Jobs";
		[LocalizedSetting, LocalizedSettingVerification(1)] private static string lsServerGroupDescriptionFormat = "Jobs running on {0}";
		[LocalizedSetting] private static string lsNoReportAvailable = "<No report available>";
		
		/// <summary>
		/// Dispose kills this daemon only when the field is not null.
		/// </summary>
		private SettingsCommandDaemon settingsDaemon;

		static BackupAssistEBSAddinPage()
		{
			LocalizedSettings.Load(typeof(BackupAssistEBSAddinPage));
		}
		
		public BackupAssistEBSAddinPage()
			: base(new Guid(0xf3ac8ba7, 0x6757, 0x4927, 0xaf, 0xa1, 0x5d, 0x15, 0x15, 0x1b, 0xc0, 0x2c), lsBackupAssistEBSAddInTabName, lsBackupAssistEBSAddInTabDescription)
		{
			// Order matters: the client channels are set up before the settings proxy gets its
			// invoker. The cast on EBSRemoteTcpRemotingConfiguration.Instance throws
			// InvalidCastException if that instance is some other configuration type.
			BADaemonRemotingConfiguration.SetupRemotingAsClientWithChannels();
			StandardLoggingDaemonProxy.SetInstance(new NoOpCommandInvoker());
			SettingsDaemonProxy.SetInstance(((BARemoteTcpRemotingConfiguration)EBSRemoteTcpRemotingConfiguration.Instance).GetPreferredCommandInvoker(""), true);
			StandardLoggingDaemonProxy.UseServer = true;
		}

		protected override void Dispose(bool disposing)
		{
			// Any exception from Kill is caught so that base.Dispose still runs. Exceptions from
			// base.Dispose are caught as well, so Dispose itself does not throw.
			if (settingsDaemon != null)
			{
				try
				{
					this.settingsDaemon.Kill();
				}
				catch
				{
				}
			}
			try
			{
				base.Dispose(disposing);
			}
			catch
			{
			}
		}

		protected override PageContent CreateContent()
		{
			// One columns instance is shared by the list provider and PageContent, so both see the
			// same column set. GetDetails is passed as a method group and gets a single job each
			// time it is called.
			ListColumnCollection<EBSBackupJob> columns = CreateColumns();
			return PageContent.Create(new BackupAssistEBSAddinListProvider(this, columns), columns, CreateGroupings(), CreateTasks(), GetDetails);
		}

		protected override HelpTopicInfo CreateHelpTopicInfo()
		{
			// The second argument is a topic path inside the help file at HelpFile.HelpFilePath.
			return new HelpTopicInfo(HelpFile.HelpFilePath, "/content/html/home/home_index.html");
		}

		protected virtual ListColumnCollection<EBSBackupJob> CreateColumns()
		{
			ListColumnCollection<EBSBackupJob> columns = new ListColumnCollection<EBSBackupJob>();

			// The second argument of Add is an EBSBackupJob property name given as a string, so
			// the compiler does not check it; renaming DisplayName or any other bound property
			// breaks its column. IsRequired is set false only for Last Result and Run Status.
			ListColumn<EBSBackupJob> column = columns.Add(lsJobName, "DisplayName");
			column.IsRequired = true;
			column.IconProvider = ConvertToJobIcon;

			column = columns.Add(lsLastResult, "LastResultStatus");
			column.IsRequired = false;
			column.IconProvider = ConvertToLastResultIcon;

			column = columns.Add(lsRunStatus, "OverallStatus");
			column.IsRequired = false;
			column.IconProvider = ConvertToOverallStatusIcon;

			column = columns.Add(lsMethod, "MethodDescription");
			column.IsRequired = true;
			column.IconProvider = ConvertToEngineIcon;

			column = columns.Add(lsDestination, "DestinationDescription");
			column.IsRequired = true;
			column.IconProvider = ConvertToDestinationIcon;

			column = columns.Add(lsScheme, "SchemeDescription");
			column.IsRequired = true;
			column.IconProvider = ConvertToSchemeIcon;
			
			return columns;
		}

		/// <summary>
		/// Error rows get the error result image, summary rows get a folder image, and all other
		/// rows get their own EnabledIcon. Whichever icon is chosen then goes through
		/// GetNewIconOrDefault with a null default, the same as in every icon converter here.
		/// </summary>
		protected virtual Icon ConvertToJobIcon(EBSBackupJob job)
		{
			Icon icon;
			if (job is EBSBackupJobError)
			{
				icon = IconEx.GetIconFromImage(ResultImages.GetImage(BackupReportStatus.Error));
			}
			else if (job is EBSBackupJobSummary)
			{
				icon = IconEx.GetIconFromImage(MenuImages.GetImage(MenuImagesType16.FirePublFolderIconColor));
			}
			else
			{
				icon = job.EnabledIcon;
			}
			return IconEx.GetNewIconOrDefault(icon, null);
		}

		/// <summary>
		/// A null job or an error row gets no icon. The destination, scheme, run status and last
		/// result converters below use the same guard and differ only in which job icon they
		/// return.
		/// </summary>
		protected virtual Icon ConvertToEngineIcon(EBSBackupJob job)
		{
			if (job == null || job is EBSBackupJobError)
			{
				return null;
			}
			return IconEx.GetNewIconOrDefault(job.EngineIcon, null);
		}

		protected virtual Icon ConvertToDestinationIcon(EBSBackupJob job)
		{
			if (job == null || job is EBSBackupJobError)
			{
				return null;
			}
			return IconEx.GetNewIconOrDefault(job.DestinationIcon, null);
		}

		protected virtual Icon ConvertToSchemeIcon(EBSBackupJob job)
		{
			if (job == null || job is EBSBackupJobError)
			{
				return null;
			}
			return IconEx.GetNewIconOrDefault(job.SchemeIcon, null);
		}

		protected virtual Icon ConvertToOverallStatusIcon(EBSBackupJob job)
		{
			if (job == null || job is EBSBackupJobError)
			{
				return null;
			}
			return IconEx.GetNewIconOrDefault(job.OverallStatusIcon, null);
		}

		protected virtual Icon ConvertToLastResultIcon(EBSBackupJob job)
		{
			if (job == null || job is EBSBackupJobError)
			{
				return null;
			}
			return IconEx.GetNewIconOrDefault(job.LastResultIcon, null);
		}

		protected virtual ListGroupingCollection<EBSBackupJob> CreateGroupings()
		{
			ListGrouping<EBSBackupJob> serverGrouping = new ListGrouping<EBSBackupJob>(lsHostComputer, GetObjectListGroup);
			ListGroupingCollection<EBSBackupJob> groupings = new ListGroupingCollection<EBSBackupJob>();
			groupings.Add(serverGrouping);
			groupings.DefaultGrouping = serverGrouping;
			return groupings;
		}

		/// <summary>
		/// Calling this sets IsGroupedDisplay on the job as a side effect, so every job that passes
		/// through the host grouping ends up marked. Jobs with the same ComputerDescription get
		/// groups with identical names and descriptions.
		/// </summary>
		protected virtual ListGroup<EBSBackupJob> GetObjectListGroup(EBSBackupJob job)
		{
			job.IsGroupedDisplay = true;
			ListGroup<EBSBackupJob> group = new ListGroup<EBSBackupJob>(string.Format(lsServerGroupNameFormat, job.ComputerDescription), string.Format(lsServerGroupDescriptionFormat, job.ComputerDescription));
			group.IconProvider = ConvertToBigGroupIcon;
			return group;
		}

		/// <summary>
		/// The jobs argument is not read, so every host group shows the same product icon.
		/// </summary>
		protected virtual Icon ConvertToBigGroupIcon(ReadOnlyCollection<EBSBackupJob> jobs)
		{
			return IconEx.GetNewIconOrDefault(ProductIcons.GetIcon(ProductIconsType.BackupAssist), null);
		}

		protected virtual TaskCollection CreateTasks()
		{
			TaskCollection tasks = new TaskCollection();

			AsyncUiTask editConfigurationTask = new AsyncUiTask(lsEditAddinConfiguration, EditConfigurationUI);
			editConfigurationTask.Icon = IconEx.GetIconFromImage(MenuImages.GetImage(MenuImagesType16.Settings));
			editConfigurationTask.Description = lsHideOrShowRegisteredBackupAssistInstancesAndOpti;
			tasks.Add(editConfigurationTask);

			// Icon.ExtractAssociatedIcon throws FileNotFoundException if no file exists at this
			// path. The executable must therefore be under InstallationPath when the tasks are
			// built.
			string backupAssistLauncherPath = Path.Combine(BasicPreferences.GetInstance().InstallationPath, "BackupAssist.exe");
			ProcessTask<EBSBackupJob> launchConsoleTask = new ProcessTask<EBSBackupJob>(lsLaunchConsole, backupAssistLauncherPath);
			launchConsoleTask.ConditionProvider = ConvertToLaunchConsoleTaskCondition;
			launchConsoleTask.Icon = Icon.ExtractAssociatedIcon(backupAssistLauncherPath);
			launchConsoleTask.Description = lsLaunchTheMainBackupAssistConsoleToAddOrEditJobsV;
			tasks.Add(launchConsoleTask);

			// Each of the three job tasks is OnDemand and has its own ArgumentEquality checker.
			// Run now compares Key, the report task compares LastCompletedExecutionKey, and
			// monitoring compares MonitorExecutionKey.
			AsyncUiTask<EBSBackupJob> runJobNowTask = new AsyncUiTask<EBSBackupJob>(lsRunJobNow, RunNowUI);
			runJobNowTask.ConditionProvider = ConvertToRunJobNowTaskCondition;
			runJobNowTask.Icon = IconEx.GetIconFromImage(MenuImages.GetImage(MenuImagesType16.StatusBarDot));
			runJobNowTask.UiActivation = UiActivation.OnDemand;
			runJobNowTask.Description = lsRunTheSpecifiedJobRightNowAfterChoosingTheDetail;
			runJobNowTask.ArgumentEquality = JobsRunNowEqualityChecker;
			tasks.Add(runJobNowTask);

			AsyncUiTask<EBSBackupJob> viewHtmlReportTask = new AsyncUiTask<EBSBackupJob>(lsViewHTMLReport, ViewHtmlReport);
			viewHtmlReportTask.ConditionProvider = ConvertToViewHtmlReportCondition;
			viewHtmlReportTask.Icon = IconEx.GetIconFromImage(MenuImages.GetImage(MenuImagesType16.LocationIcon));
			viewHtmlReportTask.UiActivation = UiActivation.OnDemand;
			viewHtmlReportTask.ArgumentEquality = JobsViewReportEqualityChecker;
			viewHtmlReportTask.Description = lsViewTheLatestHTMLReportForThisJob;
			tasks.Add(viewHtmlReportTask);

			AsyncUiTask<EBSBackupJob> viewMonitorTask = new AsyncUiTask<EBSBackupJob>(lsMonitorRunningJob, MonitorJobNow);
			viewMonitorTask.ConditionProvider = ConvertToMonitorNowTaskCondition;
			viewMonitorTask.Icon = IconEx.GetIconFromImage(MenuImages.GetImage(MenuImagesType16.FolderBig));
			viewMonitorTask.UiActivation = UiActivation.OnDemand;
			viewMonitorTask.ArgumentEquality = JobsMonitorEqualityChecker;
			viewMonitorTask.Description = lsReviewTheProgressOfTheCurrentlyExecutingJob;
			tasks.Add(viewMonitorTask);

			return tasks;
		}
		
		/// <summary>
		/// The argument is ignored and the result is always null. On OK, the edited state goes to
		/// the server through an IPC proxy: first the IsEnabled flags of the registered instances,
		/// then the whitelist lock-down flag. On any other dialog result, nothing is sent and both
		/// singletons run ReloadSettings instead.
		/// </summary>
		protected virtual object EditConfigurationUI(object huh)
		{
			using (EditConfigurationForm form = new EditConfigurationForm())
			{
				if (form.ShowDialog() == DialogResult.OK)
				{
					FlexibleEBSAddInProxy proxy = new FlexibleEBSAddInProxy(new BADaemonCommandInvoker(new IpcConnectionSpecification()), false);
					proxy.Server.UpdateIsEnabledOnRegisteredInstances(BackupAssistEBSAddInServer.Instance.RegisteredInstances);
					proxy.Server.SetLockDownTo(EBSRemotingAuthorizer.Instance.RestrictToWhiteListedAddresses);
				}
				else
				{
					BackupAssistEBSAddInServer.Instance.ReloadSettings();
					EBSRemotingAuthorizer.Instance.ReloadSettings();
				}
			}
			return null;
		}

		/// <summary>
		/// This and the other TaskCondition converters pass the decision to the job itself and add
		/// no logic of their own.
		/// </summary>
		protected virtual TaskCondition ConvertToLaunchConsoleTaskCondition(EBSBackupJob job)
		{
			return job.GetLaunchConsoleTaskCondition();
		}

		/// <summary>
		/// The message of a run that failed to start is shown; a confirmation the user cancelled
		/// has none.
		/// </summary>
		protected virtual object RunNowUI(EBSBackupJob job, object huh)
		{
			string message;
			// Nothing is shown when RunNow returns true, even if it also set a message.
			if (!job.RunNow(out message) && message != null)
				MessageBox.Show(message);
			return null;
		}

		protected virtual bool JobsRunNowEqualityChecker(EBSBackupJob one, EBSBackupJob two)
		{
			// Two nulls count as equal, and a null paired with a non-null counts as unequal.
			// Otherwise the two jobs match only on Key, whatever their other fields hold. The
			// monitor and report checkers below follow the same null rules with their own keys.
			return (one == null && two == null) || (one != null && two != null && one.Key == two.Key);
		}
		
		protected virtual bool JobsMonitorEqualityChecker(EBSBackupJob one, EBSBackupJob two)
		{
			return (one == null && two == null) || (one != null && two != null && one.MonitorExecutionKey == two.MonitorExecutionKey);
		}
		
		protected virtual bool JobsViewReportEqualityChecker(EBSBackupJob one, EBSBackupJob two)
		{
			return (one == null && two == null) || (one != null && two != null && one.LastCompletedExecutionKey == two.LastCompletedExecutionKey);
		}
		
		protected virtual object ViewHtmlReport(EBSBackupJob job, object huh)
		{
			// The dialog is modal, so the task returns only after the user closes the report. The
			// form is disposed after that.
			using (HTMLReportForm form = new HTMLReportForm(job.LastReport, true))
			{
				form.ShowDialog();
			}
			return null;
		}

		protected virtual TaskCondition ConvertToViewHtmlReportCondition(EBSBackupJob job)
		{
			return job.GetViewHtmlReportTaskCondition();
		}
		
		protected virtual object MonitorJobNow(EBSBackupJob job, object huh)
		{
			try
			{
				// Reset runs only after the modal dialog closes. If SetActivity or ShowDialog
				// throws, Reset is skipped and the message box is shown. The form is disposed
				// either way.
				using (MonitorForm form = new MonitorForm())
				{
					form.SetActivity(job.ComputerName, job.ComputerDescription, job.JobName, job.MonitorExecutionGuid);
					form.ShowDialog();
					form.Reset();
				}
			}
			catch (Exception e)
			{
				MessageBox.Show(string.Format(lsFailedToMonitorExceptionMessageFormat, e.Message, e));
			}
			return null;
		}
		
		protected virtual TaskCondition ConvertToMonitorNowTaskCondition(EBSBackupJob job)
		{
			return job.GetMonitorNowTaskCondition();
		}

		protected virtual TaskCondition ConvertToRunJobNowTaskCondition(EBSBackupJob job)
		{
			return job.GetRunJobNowTaskCondition();
		}

		protected virtual string ConvertToManualLauncherArgument(EBSBackupJob job)
		{
			return job.GetManualLauncherArgument();
		}

		/// <summary>
		/// The result always holds one column with exactly one group, because the two type tests
		/// are opposites. Error rows get the exception message, plus the inner exception's full
		/// ToString when there is one. All other rows get the latest report group.
		/// </summary>
		protected virtual DetailColumnCollection GetDetails(EBSBackupJob job)
		{
			DetailColumnCollection detailsCollection = new DetailColumnCollection();
			DetailColumn details = new DetailColumn();
			
			if (job is EBSBackupJobError)
			{
				EBSBackupJobError jobError = job as EBSBackupJobError;
				DetailGroup exceptionGroup = new DetailGroup(lsExceptionDetailsGroupName);
				// This needs jobError.Exception to be non-null; a null would throw here while the
				// details pane is being built.
				exceptionGroup.Add(jobError.Exception.Message);
				if (jobError.Exception.InnerException != null)
				{
					exceptionGroup.Add(jobError.Exception.InnerException.ToString());
				}
				details.Add(exceptionGroup);
			}

			if (!(job is EBSBackupJobError))
			{
				DetailGroup reportGroup = new DetailGroup(lsLatestReportGroupName);
				// When no report is available, the group holds only the placeholder text and no
				// HTML note.
				if (job.IsLastReportAvailable)
				{
					reportGroup.Add(lsHTMLReportNote);
					// The note refers to the View HTML report task, which opens job.LastReport.
					// The plain text version follows directly below the note.
					reportGroup.Add(job.LastPlainTextReport);
				}
				else
				{
					reportGroup.Add(lsNoReportAvailable);
				}
				details.Add(reportGroup);
			}
			
			detailsCollection.Add(details);
			return detailsCollection;
		}
	}
}
