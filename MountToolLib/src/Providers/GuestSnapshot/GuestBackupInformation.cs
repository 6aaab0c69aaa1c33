using System;

namespace MountToolLib.Providers.GuestSnapshot
{
	/// <summary>
	/// A virtual machine as its configuration or snapshot in a backup holds it.
	/// </summary>
	public class GuestBackupInformation : IBackupInformation
	{
		private readonly string name;
		private readonly DateTime dateTime;
		private readonly IMountableDrive[] drives;

		public GuestBackupInformation(string name, DateTime dateTime, IMountableDrive[] drives)
		{
			this.name = name;
			this.dateTime = dateTime;
			this.drives = drives;
		}

		public string OriginalMachineName { get { return name; } }
		public DateTime DateTime { get { return dateTime; } }
		public IMountableDrive[] AvailableDrives { get { return drives; } }
		public IBackupInformation[] AvailableGuests { get { return new IBackupInformation[0]; } }
	}
}
