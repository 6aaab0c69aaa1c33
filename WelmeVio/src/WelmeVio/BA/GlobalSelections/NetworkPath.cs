using WelmeVio.UserId;

namespace WelmeVio.BA.GlobalSelections
{
	/// <summary>
	/// A network share, perhaps mapped to a drive letter, reached with a logon.
	/// </summary>
	public class NetworkPath : IDriveInfo
	{
		private readonly string uncPath;
		private readonly LogonUPD logon;

		public NetworkPath(string uncPath, string driveLetter, LogonUPD logon)
		{
			this.uncPath = uncPath;
			DriveLetter = driveLetter;
			this.logon = logon;
		}

		public NetworkPath(string uncPath, LogonUPD logon)
			: this(uncPath, "", logon)
		{
		}

		public string UNCPath { get { return uncPath; } }

		public string DriveLetter { get; set; }

		public string DriveLabel { get; set; }

		/// <summary>
		/// Names the share, whatever letter it has.
		/// </summary>
		public string Key { get { return uncPath.ToUpperInvariant(); } }
	}
}
