using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using WelmeVio.Activities;
using WelmeVio.BA.BackupJobs;
using WelmeVio.Daemons;
using WelmeVio.Daemons.Settings;

namespace WelmeVio.BA.Daemons.Core
{
	/// <summary>
	/// The service's backup daemon: serves jobs, starts their executions, keeps the activities
	/// that other processes report (each change is logged) and gives them to clients, and serves
	/// settings to the clients that go through it.
	/// </summary>
	public class BADaemon : CommandDaemon
	{
		private ConcurrentDictionary<string, Activity> activities = new ConcurrentDictionary<string, Activity>();

		public static BADaemon CreateInstance()
		{
			return new BADaemon();
		}

		public BackupJob FetchJob(string jobId)
		{
			return BackupJob.Load(jobId);
		}

		public List<BackupJob> FetchJobs()
		{
			return BackupJob.LoadAll();
		}

		/// <summary>
		/// The execution of the key as recorded, e.g. "1.3" (status New when it never ran).
		/// </summary>
		public BackupJobExecution FetchExecution(string executionKey)
		{
			return new BackupJobExecution(executionKey);
		}

		/// <summary>
		/// Records the run (count and time) and starts its execution: saved New, the executor
		/// BAExecutorWinApp.exe &lt;key&gt; started, then saved Pending with the executor's process id.
		/// </summary>
		public string UpdateJobForRunNow(BackupJob job, DateTime runNowTime)
		{
			BackupJob stored = BackupJob.Load(job.Id);
			stored.RunNowCount++;
			stored.LastRunNowDateTime = runNowTime;
			stored.Save();

			string key = new ExecutionKey(stored.Id + "." + stored.RunNowCount).Key;
			BackupJobExecution execution = new BackupJobExecution(key);
			execution.BackupEngine = stored.Engine;
			execution.CurrentStatus = BackupExecutionStatus.New;
			execution.SaveSettings();

			ProcessStartInfo executor = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BAExecutorWinApp.exe"), key);
			executor.UseShellExecute = false;
			execution.ServiceLaunchedProcessId = Process.Start(executor).Id;
			execution.CurrentStatus = BackupExecutionStatus.Pending;
			execution.SaveSettings();
			return "Execution " + key + " of job " + stored.Name + " started";
		}

		public void UpdateIsEnabledOnRegisteredInstances(List<EBS.EBSServerInstance> instances)
		{
			EBS.BackupAssistEBSAddInServer.Instance.UpdateIsEnabledOnRegisteredInstances(instances);
		}

		public void SetLockDownTo(bool restrictToWhiteListedAddresses)
		{
			EBS.EBSRemotingAuthorizer.Instance.ReloadSettings();
			EBS.EBSRemotingAuthorizer.Instance.RestrictToWhiteListedAddresses = restrictToWhiteListedAddresses;
			EBS.EBSRemotingAuthorizer.Instance.SaveSettings();
		}

		public Hashtable LoadSettings(string key)
		{
			return SettingsCommandDaemon.Read(key);
		}

		public void SaveSettings(string key, Hashtable values)
		{
			SettingsCommandDaemon.Write(key, values);
		}

		public string CreateServerSideActivity(string name, string description)
		{
			activities[name] = new ActivityCollection(name, description);
			return name;
		}

		/// <summary>
		/// A step of the activity, kept under "&lt;activity key&gt;/&lt;name&gt;".
		/// </summary>
		public string AddServerSideStep(string key, string name, string description)
		{
			activities[key + "/" + name] = ((ActivityCollection)activities[key]).AddActivityAtomic(name, description);
			return key + "/" + name;
		}

		/// <summary>
		/// The activity kept under the key, with its steps and details; null when there is none.
		/// </summary>
		public Activity FetchActivity(string key)
		{
			Activity activity;
			activities.TryGetValue(key, out activity);
			return activity;
		}

		public void StartActivity(string key)
		{
			activities[key].Start();
			Log(activities[key], "started");
		}

		public void SetActivityDetail(string key, object detail)
		{
			activities[key].Detail = detail;
			Log(activities[key], detail);
		}

		public void EndActivity(string key, ActivityStatus status)
		{
			activities[key].End(status);
			Log(activities[key], "ended " + status);
		}

		private static void Log(Activity activity, object change)
		{
			Logging.EventLog.LogEvent(Logging.EventLevel.Information, "Activity", activity.Description + ": " + change);
		}
	}
}
