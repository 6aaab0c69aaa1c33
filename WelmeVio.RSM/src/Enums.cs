using WelmeVio.Globalization;

namespace WelmeVio.RSM
{
	public enum DeviceType
	{
		Other = 0,
		CDRom = 2,
		Disk = 7,
		Tape = 31,
		DVD = 51
	}

	/// <summary>
	/// Values are taken from NtmsLibraryType, so a cast between the two keeps the meaning.
	/// </summary>
	public enum LibraryType
	{
		/// <summary>
		/// Represents that the jukebox type is unknown
		/// </summary>
		Unknown = (int)WelmeVio.RSM.API.NtmsLibraryType.NTMS_LIBRARYTYPE_UNKNOWN,
		/// <summary>
		/// Offline jukebox
		/// </summary>
		Offline = (int)WelmeVio.RSM.API.NtmsLibraryType.NTMS_LIBRARYTYPE_OFFLINE,
		/// <summary>
		/// Online jukebox
		/// </summary>
		Online = (int)WelmeVio.RSM.API.NtmsLibraryType.NTMS_LIBRARYTYPE_ONLINE,
		/// <summary>
		/// Standalone drive
		/// </summary>
		Standalone = (int)WelmeVio.RSM.API.NtmsLibraryType.NTMS_LIBRARYTYPE_STANDALONE
	};

	/// <summary>
	/// Which service are we going to examine.
	/// There is only one choice here.
	/// </summary>
	public enum RSMServiceType : int
	{
		/// <summary>
		/// Description holds the Windows service name of Removable Storage.
		/// </summary>
		[Description("ntmssvc")]
		RSM = 0
	}
}
