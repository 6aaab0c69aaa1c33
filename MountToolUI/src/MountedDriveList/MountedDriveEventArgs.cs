 /*
  * Carries one mountable drive to mounted-drive list event handlers; the reference is stored as
  * given, with no null check.
  */
 using System;

using MountToolLib;

namespace MountToolUI.MountedDriveList
{
	public class MountedDriveEventArgs : EventArgs
	{
		private IMountableDrive mountableDrive;

		public MountedDriveEventArgs(IMountableDrive mountableDrive)
		{
			this.mountableDrive = mountableDrive;
		}
		
		public IMountableDrive MountableDrive
		{
			get { return this.mountableDrive; }
		}
	}
}
