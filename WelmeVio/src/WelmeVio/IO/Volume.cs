namespace WelmeVio.IO
{
	/// <summary>
	/// Volumes and disks of this machine.
	/// </summary>
	public static partial class Volume
	{
		/// <summary>
		/// The number of a disk from its name, e.g. 2 for \\?\PhysicalDrive2.
		/// </summary>
		public static uint GetDriveNum(string diskName)
		{
			return uint.Parse(System.Text.RegularExpressions.Regex.Match(diskName, @"(\d+)$").Value);
		}
	}
}
