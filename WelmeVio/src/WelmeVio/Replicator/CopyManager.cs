using System;
using System.Collections.Generic;
using WelmeVio.Traverser;
using WelmeVio.VSSInterop;

namespace WelmeVio.Replicator
{
	/// <summary>
	/// A shadow copy of the volumes of some paths, with the writers that take part in it; files are
	/// copied from the shadow copy.
	/// </summary>
	public class CopyManager : IDisposable
	{
		private VssSnapshotSet snapshotSet;
		private WriterMetadataCollection writerMetadataCollection;
		private List<WriterMetadata> enabledWriters = new List<WriterMetadata>();

		private CopyManager()
		{
		}

		public static CopyManager Create(IVssOptions options, List<Path> paths)
		{
			CopyManager manager = new CopyManager();
			manager.writerMetadataCollection = VssFactory.VssApplicationSupport.MetadataCollection;
			foreach (IVssSelections selections in options.VssSelections)
				foreach (WriterMetadata writer in manager.writerMetadataCollection)
					if (selections.IncludeFilesForWriter(writer.WriterId, manager.writerMetadataCollection))
						manager.enabledWriters.Add(writer);
			manager.snapshotSet = VssFactory.CreateSnapshotSet(paths.ConvertAll(path => path.FullPath));
			return manager;
		}

		public WriterMetadataCollection WriterMetadataCollection { get { return writerMetadataCollection; } }

		/// <summary>
		/// The writers that the selections let take part.
		/// </summary>
		public List<WriterMetadata> EnabledWriters { get { return enabledWriters; } }

		/// <summary>
		/// Where a path of the live volume is found in the shadow copy.
		/// </summary>
		public Path Translate(Path path)
		{
			return new Path(snapshotSet.Translate(path.FullPath));
		}

		public void Dispose()
		{
			snapshotSet.Dispose();
		}
	}
}
