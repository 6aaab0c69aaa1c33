namespace WelmeVio.BA.GlobalSelections
{
	/// <summary>
	/// A drive: its letter (may be empty) and, for a network drive, its share.
	/// </summary>
	public interface IDriveInfo
	{
		string DriveLetter { get; }
		string UNCPath { get; }
	}
}
