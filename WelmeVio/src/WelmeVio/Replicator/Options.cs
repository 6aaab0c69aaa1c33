using WelmeVio.Functional;
using WelmeVio.Traverser;
using WelmeVio.VSSInterop;

namespace WelmeVio.Replicator
{
	/// <summary>
	/// How a TreeReplicator brings the destination in line with the source.
	/// </summary>
	public class Options : IVssOptions
	{
		public bool UseArchiveBit { get; set; }
		public bool ClearArchiveBit { get; set; }
		public bool DeleteFiles { get; set; }
		public bool AlwaysCopy { get; set; }
		public bool HardLink { get; set; }
		public bool Move { get; set; }
		public bool MoveAtReboot { get; set; }
		public bool DryRun { get; set; }
		public bool UseVSS { get; set; }
		public bool DontCopyMainDataStream { get; set; }
		public bool Verbose { get; set; }

		/// <summary>
		/// A .bks file of the selected paths, one a line; empty selects everything.
		/// </summary>
		public Path BackupSelectionFile { get; set; } = Path.Empty;

		public Maybe<IVssSelections> VssSelections { get; set; }
	}
}
