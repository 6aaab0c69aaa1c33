using System;

using WelmeVio.RSM.API;

namespace WelmeVio.RSM
{
	/// <summary>
	/// Layer 5 (ever so slightly different) wrapper for removable storage manager functions
	/// </summary>
	[Serializable]
	public class MediaType
	{
		/// <summary>
		/// MediaType constructor
		/// </summary>
		internal MediaType(MediaTypeInfo info)
		{
			// Holds the info as given; every property reads from it, so nothing is queried from
			// RSM again.
			this.info = info;
		}

		/// <summary>
		/// Gets the MediaType guid
		/// </summary>
		public Guid Guid
		{
			get { return info.ObjectGuid; }
		}

		/// <summary>
		/// Gets the MediaType Name
		/// </summary>
		public string Name
		{
			get { return info.SzName; }
		}

		/// <summary>
		/// Gets the DeviceType of the MediaType
		/// </summary>
		public DeviceType DeviceType
		{
			// The raw value is cast without a check, so an unknown value becomes an undefined
			// DeviceType rather than an error.
			get { return (DeviceType)info.DeviceType; }
		}

		/// <summary>
		/// Returns the name of the media type
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return this.Name;
		}

		MediaTypeInfo info;
	}
}
