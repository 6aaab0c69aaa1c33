// Stand-in for the Windows net-only logon (CreateProcessWithLogonW with LOGON_NETCREDENTIALS_ONLY),
// which starts a process that uses other credentials on the network: Linux has no such logon, so
// the process is started as it is, without the credentials.
using System.Diagnostics;
using System.Net;

namespace WelmeVio.UserId
{
	public static class NetOnlyLogon
	{
		public static Process Start(ProcessStartInfo startInfo, NetworkCredential credential)
		{
			startInfo.UseShellExecute = false;
			return Process.Start(startInfo);
		}
	}
}
