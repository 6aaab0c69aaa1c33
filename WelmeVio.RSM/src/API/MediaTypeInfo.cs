using System;

namespace WelmeVio.RSM.API
{
	/// <summary>
	/// What Removable Storage knows of a media type; DeviceType 31 is tape.
	/// </summary>
	[Serializable]
	public class MediaTypeInfo
	{
		public Guid ObjectGuid;
		public string SzName;
		public int DeviceType;
	}
}
