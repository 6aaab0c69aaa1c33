namespace CopyAssist
{
	/// <summary>
	/// What a copy into a folder that holds files does with them.
	/// </summary>
	public enum OverwritingOptions
	{
		/// <summary>Adds the files the destination lacks and overwrites none.</summary>
		AddNewFilesOnly,
		/// <summary>Also overwrites a destination file whose source is newer.</summary>
		AddNewCopyUpdatedFilesOnly,
		/// <summary>Makes the destination the same as the source: differing files are overwritten,
		/// and what the source lacks is deleted.</summary>
		Mirror
	}
}
