namespace WelmeVio.IO
{
	/// <summary>
	/// Folders of the shell that a browser starts in.
	/// </summary>
	public enum SpecialFolderType
	{
		MyComputer
	}
}
