// Stand-in for detecting Windows Small Business Server 2003, 2008 and 2011, and for removing the
// product from their consoles: those are Windows servers, so this machine is none of them.
using System;

namespace WelmeVio.SupportedApplications.SBS2003
{
	public static class SBS2003
	{
		public static bool IsSBS2003 { get { return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major == 5; } }
	}

	public class SBSBackup
	{
		public void Uninstall()
		{
			throw new PlatformNotSupportedException("Small Business Server 2003 is not installed here");
		}
	}
}

namespace WelmeVio.SupportedApplications.SBS2008
{
	public class SBS08ConsoleIntegration
	{
		public static bool IsSBS2008 { get { return false; } }

		public static bool IsSBS2011 { get { return false; } }

		public bool Uninstall(out Exception exception)
		{
			exception = new PlatformNotSupportedException("Small Business Server 2008/2011 is not installed here");
			return false;
		}
	}
}
