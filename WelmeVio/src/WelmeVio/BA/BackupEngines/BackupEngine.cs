using System;
using System.IO;
using WelmeVio.Activities;
using WelmeVio.BA.Daemons.Core;
using WelmeVio.Functional;
using WelmeVio.Logging;
using WelmeVio.Replicator;
using TraverserPath = WelmeVio.Traverser.Path;

namespace WelmeVio.BA.BackupEngines
{
	/// <summary>
	/// The file-copy engine of a job: copies each source folder into a folder of its name under the
	/// destination. It may need to reach the network as another identity (net-only).
	/// </summary>
	[Serializable]
	public class BackupEngine
	{
		public string[] Sources = new string[0];
		public string DestinationFolder;
		public string NetOnlyIDUserName;
		public string NetOnlyIDPassword;
		public string NetOnlyIDDomain;

		public bool IsNetOnlyIDRequired { get { return !string.IsNullOrEmpty(NetOnlyIDUserName); } }

		/// <summary>
		/// Copies every source; true when nothing failed. What is done and what fails is logged, and
		/// reported to the execution's activity: a step per source, and the file being copied with
		/// the count of files copied as its detail.
		/// </summary>
		public bool Run(ServerSideActivity execution)
		{
			int errors = 0, copied = 0;
			foreach (string source in Sources)
			{
				string target = Path.Combine(DestinationFolder, Path.GetFileName(source.TrimEnd('/', '\\')));
				int errorsBefore = errors;
				ServerSideActivity step = execution.AddStep(source, source);
				step.Start();
				TreeReplicator replicator = new TreeReplicator(new Options { Verbose = true }, new TraverserPath(source), new TraverserPath(target), Maybe<TraverserPath>.Nothing);
				replicator.LogEntryText += delegate(string text)
				{
					EventLog.LogEvent(EventLevel.Information, "BackupEngine", text);
					if (text.StartsWith("Copy "))
						execution.Detail = text + "; files copied: " + ++copied;
				};
				replicator.ErrorEntryText += delegate(string text) { errors++; EventLog.LogEvent(EventLevel.Error, "BackupEngine", text); };
				replicator.Replicate();
				step.End(errors == errorsBefore ? ActivityStatus.Completed : ActivityStatus.Failed);
			}
			return errors == 0;
		}
	}
}
