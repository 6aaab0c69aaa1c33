using System;
using System.Runtime.Serialization;
using WelmeVio.BA.BackupEngines;
using WelmeVio.Settings;

namespace WelmeVio.BA.BackupJobs
{
	/// <summary>
	/// The record of one execution of a job, kept in the settings store under its key.
	/// </summary>
	[Serializable]
	public class BackupJobExecution : SettingsBase
	{
		[Setting] private string executionKey;
		[Setting] private BackupExecutionStatus currentStatus;
		[Setting] private BackupEngine backupEngine;
		[Setting] private int serviceLaunchedProcessId;
		[Setting] private int executorProcessId;

		/// <summary>
		/// Loads the record saved under the key, if there is one.
		/// </summary>
		public BackupJobExecution(string executionKey)
		{
			this.executionKey = executionKey;
			LoadSettings();
		}

		protected BackupJobExecution(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		protected override string SettingsKey { get { return "Execution." + executionKey; } }

		public string ExecutionKey { get { return executionKey; } }

		public BackupExecutionStatus CurrentStatus { get { return currentStatus; } set { currentStatus = value; } }

		public BackupEngine BackupEngine { get { return backupEngine; } set { backupEngine = value; } }

		public int ServiceLaunchedProcessId { get { return serviceLaunchedProcessId; } set { serviceLaunchedProcessId = value; } }

		public int ExecutorProcessId { get { return executorProcessId; } set { executorProcessId = value; } }
	}
}
