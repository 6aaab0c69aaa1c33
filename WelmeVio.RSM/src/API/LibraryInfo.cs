using System;

namespace WelmeVio.RSM.API
{
	/// <summary>
	/// What Removable Storage knows of a library.
	/// </summary>
	[Serializable]
	public class LibraryInfo
	{
		public string SzName;
		public NtmsLibraryType LibraryType;
		public bool Enabled;
		public OperationalState dwOperationalState;
	}
}
