// Stand-in for the detection of the Windows edition: whether this is a Server Core installation is
// the setting IsCoreOnly ("true" or "false") of the program's configuration file.
using System.Configuration;

namespace WelmeVio.SupportedApplications
{
	public class WindowsInfo
	{
		public static readonly WindowsInfo Instance = new WindowsInfo();

		public bool IsCoreOnly
		{
			get { return ConfigurationManager.AppSettings["IsCoreOnly"] == "true"; }
		}
	}
}
