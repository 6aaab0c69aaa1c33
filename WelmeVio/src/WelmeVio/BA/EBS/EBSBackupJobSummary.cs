/*
 * Fills the single row shown for a machine whose service returned an empty job list;
 * EBSServerInstance.FetchJobs adds it in that case.
 */
using Microsoft.EssentialBusinessServer.Console.ObjectModel;

namespace WelmeVio.BA.EBS
{
	/// <summary>
	/// Stands for a machine whose service has no jobs.
	/// </summary>
	public class EBSBackupJobSummary : EBSBackupJob
	{
		/// <summary>
		/// The base gets no job or executions, so Key is empty. Unlike the error row, launching the
		/// console keeps the base's Default condition, while run, report and monitor are not
		/// applicable.
		/// </summary>
		public EBSBackupJobSummary(EBSServerInstance instance)
			: base(instance, null, null, null)
		{
		}

		public override string JobName { get { return "No backup jobs"; } }
		public override string LastResultStatus { get { return ""; } }
		public override string OverallStatus { get { return ""; } }
		public override string MethodDescription { get { return ""; } }
		public override string DestinationDescription { get { return ""; } }
		public override string SchemeDescription { get { return ""; } }
		public override TaskCondition GetRunJobNowTaskCondition() { return TaskCondition.NotApplicable; }
		public override TaskCondition GetViewHtmlReportTaskCondition() { return TaskCondition.NotApplicable; }
		public override TaskCondition GetMonitorNowTaskCondition() { return TaskCondition.NotApplicable; }
	}
}
