using WelmeVio.IO;

namespace MountToolLib
{
	/// <summary>
	/// A backed-up drive that mounts at a drive letter.
	/// </summary>
	public interface IMountableDrive : IMountable
	{
		string SourcePath { get; }
		string OriginalSourceString { get; }
		DriveLetter MountedDriveLetter { get; set; }
	}
}
