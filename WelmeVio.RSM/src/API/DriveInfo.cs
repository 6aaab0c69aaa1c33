using System;

namespace WelmeVio.RSM.API
{
	/// <summary>
	/// What Removable Storage knows of a drive: its device, library and state.
	/// </summary>
	[Serializable]
	public class DriveInfo
	{
		public string SzName;
		public string SzDeviceName;
		public Guid Library;
		public bool Enabled;
		public OperationalState dwOperationalState;
		public NtmsDriveState State;
	}
}
