using System;

namespace MountToolLib
{
	/// <summary>
	/// What a drive keeps of the backup location it comes from.
	/// </summary>
	public interface IBackupLocationProperties
	{
		DateTime RestorePoint { get; }
		bool IsVSSBackup { get; }
	}
}
