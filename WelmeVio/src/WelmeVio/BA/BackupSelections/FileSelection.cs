namespace WelmeVio.BA.BackupSelections
{
	/// <summary>
	/// A ticked file or folder, with all that it holds.
	/// </summary>
	public class FileSelection
	{
		public readonly string Path;

		public FileSelection(string path)
		{
			Path = path;
		}
	}
}
