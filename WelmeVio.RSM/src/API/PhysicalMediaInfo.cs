using System;

namespace WelmeVio.RSM.API
{
	/// <summary>
	/// What Removable Storage knows of a tape: its pool, and the drive it is in (empty when in none).
	/// </summary>
	[Serializable]
	public class PhysicalMediaInfo
	{
		public string SzName;
		public string SzDescription;
		public Guid MediaPool;
		public Guid Location;
	}
}
