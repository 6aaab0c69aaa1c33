using System;

namespace WelmeVio.RSM.API
{
	/// <summary>
	/// What Removable Storage knows of a media pool.
	/// </summary>
	[Serializable]
	public class MediaPoolInfo
	{
		public string SzName;
		public Guid ParentGUID;
		public PoolTypeEnum PoolType;
	}
}
