// Stand-in for Windows file sharing (NetShareAdd, NetShareDel): the SQL server stand-in runs on this
// machine, so a shared folder is reached under its own path, and removing a share removes nothing.
namespace WelmeVio.IO
{
	public static class NetworkShare
	{
		/// <summary>
		/// Shares the folder under the name; returns the path under which others reach it.
		/// </summary>
		public static string Create(string name, string folder)
		{
			return folder;
		}

		public static void Delete(string name)
		{
		}
	}
}
