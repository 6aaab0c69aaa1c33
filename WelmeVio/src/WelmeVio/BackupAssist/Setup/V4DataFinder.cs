using System.IO;

namespace WelmeVio.BackupAssist.Setup
{
	/// <summary>
	/// Finds what version 4/5 left: its settings (Settings\*.settings, in the store's form) and jobs
	/// (Jobs\*.job), and its licence store (Licence.xml), in the folder v4 of the product's data
	/// root, which lies in the CommonApplicationData given unless BACKUPASSIST_DATA moves it.
	/// </summary>
	public class V4DataFinder
	{
		public V4DataFinder(string commonAppDataPath)
		{
		}

		public string DataFolder { get { return Path.Combine(ProductData.Root, "v4"); } }

		public string SettingsFolder { get { return Path.Combine(DataFolder, "Settings"); } }

		public string JobsFolder { get { return Path.Combine(DataFolder, "Jobs"); } }
	}
}
