namespace WelmeVio.BA.BackupSelections
{
	/// <summary>
	/// What is selected of a system: its files and folders.
	/// </summary>
	public class SystemSelections
	{
		private readonly FileSelections fileSelections = new FileSelections();

		public FileSelections FileSelections { get { return fileSelections; } }
	}
}
