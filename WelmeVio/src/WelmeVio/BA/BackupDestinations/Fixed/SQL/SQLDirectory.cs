using System.IO;
using WelmeVio.BA.BackupEngines;
using WelmeVio.BA.BackupSchemes;
using WelmeVio.IO;

namespace WelmeVio.BA.BackupDestinations.Fixed.SQL
{
	/// <summary>
	/// A local directory that a SQL server, maybe on another machine, reaches through a temporary
	/// share while a backup or restore runs.
	/// </summary>
	public class SQLDirectory
	{
		private string destinationPath;
		private string shareName;
		private string runtimeDirectory;

		public SQLDirectory(EngineCapabilities capabilities)
		{
			Actions = new SQLDirectoryActions(this);
		}

		public string DestinationPath { set { destinationPath = value; } }

		/// <summary>
		/// The path under which the server reaches the directory, once it was checked.
		/// </summary>
		public string RuntimeDirectory { get { return runtimeDirectory; } }

		public SQLDirectoryActions Actions { get; private set; }

		/// <summary>
		/// Names the share for the purpose, e.g. Restore1234$.
		/// </summary>
		public void SetupRemoteBackups(string purpose, int random)
		{
			shareName = purpose + random + "$";
		}

		public class SQLDirectoryActions
		{
			private readonly SQLDirectory directory;

			internal SQLDirectoryActions(SQLDirectory directory)
			{
				this.directory = directory;
			}

			/// <summary>
			/// Shares the directory, which must exist.
			/// </summary>
			public void DestinationCheck(SQLDirectoryLocation location, BackupMode mode)
			{
				if (!Directory.Exists(Drive.ToLocal(directory.destinationPath)))
					throw new DirectoryNotFoundException(directory.destinationPath);
				directory.runtimeDirectory = NetworkShare.Create(directory.shareName, directory.destinationPath);
			}

			public void CleanupDestination()
			{
				NetworkShare.Delete(directory.shareName);
			}
		}
	}
}
