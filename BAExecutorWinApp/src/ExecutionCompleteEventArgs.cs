/*
 * Carries the status an execution ended with to ExecutionComplete handlers.
 */
using System;
using WelmeVio.BA.BackupJobs;

namespace BAExecutorWinApp
{
	/// <summary>
	/// The status an execution ended with.
	/// </summary>
	public class ExecutionCompleteEventArgs : EventArgs
	{
		/// <summary>
		/// Set once in the constructor and read-only afterwards.
		/// </summary>
		public readonly BackupExecutionStatus Status;

		public ExecutionCompleteEventArgs(BackupExecutionStatus status)
		{
			Status = status;
		}
	}

	public delegate void ExecutionCompleteEventHandler(object sender, ExecutionCompleteEventArgs args);
}
