using System;

namespace MountToolLib
{
	/// <summary>
	/// One backup of a machine: its drives and the virtual machines (guests) it holds. The arrays
	/// are never null.
	/// </summary>
	public interface IBackupInformation
	{
		string OriginalMachineName { get; }
		DateTime DateTime { get; }
		IMountableDrive[] AvailableDrives { get; }
		IBackupInformation[] AvailableGuests { get; }
	}
}
