/*
 * Fills the row shown for a machine whose service could not be asked. The exception's message
 * takes the job's column, the status reads Unreachable, and every task, even launching the
 * console, is marked not applicable.
 */
using System;
using Microsoft.EssentialBusinessServer.Console.ObjectModel;

namespace WelmeVio.BA.EBS
{
	/// <summary>
	/// Stands for a machine whose jobs could not be read, with the reason.
	/// </summary>
	public class EBSBackupJobError : EBSBackupJob
	{
		public readonly Exception Exception;

		/// <summary>
		/// With no job and no executions given to the base, Key is empty, no run is seen and no
		/// report is offered. The text overrides replace the base members that would read the
		/// absent job.
		/// </summary>
		public EBSBackupJobError(EBSServerInstance instance, Exception exception)
			: base(instance, null, null, null)
		{
			Exception = exception;
		}

		public override string JobName { get { return Exception.Message; } }
		public override string LastResultStatus { get { return ""; } }
		public override string OverallStatus { get { return "Unreachable"; } }
		public override string MethodDescription { get { return ""; } }
		public override string DestinationDescription { get { return ""; } }
		public override string SchemeDescription { get { return ""; } }
		public override TaskCondition GetLaunchConsoleTaskCondition() { return TaskCondition.NotApplicable; }
		public override TaskCondition GetRunJobNowTaskCondition() { return TaskCondition.NotApplicable; }
		public override TaskCondition GetViewHtmlReportTaskCondition() { return TaskCondition.NotApplicable; }
		public override TaskCondition GetMonitorNowTaskCondition() { return TaskCondition.NotApplicable; }
	}
}
