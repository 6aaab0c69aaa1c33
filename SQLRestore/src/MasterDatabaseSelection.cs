using System.IO;
using WelmeVio.DB;

namespace SQLRestore
{
	/// <summary>
	/// Selection of a BAMaster database for restoration.
	/// </summary>
	public class MasterDatabaseSelection
	{
		/// <summary>
		/// Gets the filename associated with the backup set.
		/// </summary>
		public string Filename { get; private set; }

		/// <summary>
		/// Instantiates a new database selection based on file information.
		/// </summary>
		/// <param name="filename">File containing the database.</param>
		public MasterDatabaseSelection( string filename )
		{
			// Stored as given; the file is not read here.
			this.Filename = filename;
		}

		/// <summary>
		/// Gets the user-friendly string representation of the backup file.
		/// </summary>
		/// <returns><c>string</c> containing the user-friendly string representatio of the backup file.</returns>
		public override string ToString()
		{
			// The backup file specification is rebuilt from Filename on every call rather than
			// kept, so each call reparses the name.
			BackupFileSpecification fileInfo = new BackupFileSpecification( Filename );

			//
			// Update the description.
			//
			return string.Format( "{0} - {1}", fileInfo.BackupDateTime, fileInfo.Server );
		}
	}
}
