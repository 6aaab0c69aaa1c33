/*
 * Runs TestID.exe with a marker file name, once with the service started and once without it. With
 * the service, the marker is created, the service log records the process, and the -d switch
 * deletes the marker again. Without the service, no marker appears and the failure is written to
 * AlternateLog.txt. The data root is created first, because the ServiceProcess constructor only
 * names it.
 */
using System.IO;
using Xunit;

namespace Tests.TestID
{
	public class TestIDTests
	{
		[Fact]
		public void WithTheServiceRunningTheMarkerIsMadeAndDeletedAndTheLogReachesTheService()
		{
			using (ServiceProcess service = new ServiceProcess())
			{
				Directory.CreateDirectory(service.DataRoot);
				service.Start();
				service.Run("TestID.exe", "marker", service.DataRoot);
				Assert.True(File.Exists(Path.Combine(service.DataRoot, "marker")));
				Assert.Contains("TestProcessAsUser: Process", service.Log("BackupAssist.log"));

				service.Run("TestID.exe", "marker -d", service.DataRoot);
				Assert.False(File.Exists(Path.Combine(service.DataRoot, "marker")));
			}
		}

		[Fact]
		public void WithoutTheServiceNoMarkerIsMadeAndTheFailureGoesToTheAlternateLog()
		{
			using (ServiceProcess service = new ServiceProcess())
			{
				Directory.CreateDirectory(service.DataRoot);
				service.Run("TestID.exe", "marker", service.DataRoot);
				Assert.False(File.Exists(Path.Combine(service.DataRoot, "marker")));
				Assert.Contains("TestID: Couldn't communicate with service", service.Log("AlternateLog.txt"));
			}
		}
	}
}
