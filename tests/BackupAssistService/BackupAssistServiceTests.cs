using System.IO;
using Xunit;

namespace Tests.BackupAssistService
{
	public class BackupAssistServiceTests
	{
		[Fact]
		public void ServiceStartsUnderMonoServiceAndSigtermStopsIt()
		{
			using (ServiceProcess service = new ServiceProcess())
			{
				service.Start();
				Assert.Contains("Service started, serving ipc://BackupAssist/Commands", service.Log("BackupAssist.log"));
				Assert.False(service.HasExited);

				Assert.Equal(0, service.Stop());
				Assert.Contains("Service stopped", service.Log("BackupAssist.log"));
			}
		}

		[Fact]
		public void FailingEngineStartIsWrittenToAFileAndTheServiceStaysUp()
		{
			string failure = Path.Combine(ServiceProcess.Bin, "BackupAssistService_Service.txt");
			File.Delete(failure);
			try
			{
				using (ServiceProcess first = new ServiceProcess())
				using (ServiceProcess second = new ServiceProcess())
				{
					first.Start();
					// The second engine finds the IPC port taken.
					second.Launch();
					ServiceProcess.Until(() => ServiceProcess.Failure.Length > 0);
					Assert.Contains("already a server listening", ServiceProcess.Failure);
					// Still up a second later, when mono-service has taken over the signals.
					System.Threading.Thread.Sleep(1000);
					Assert.False(second.HasExited);
					Assert.Equal(0, second.Stop());
				}
			}
			finally
			{
				File.Delete(failure);
			}
		}
	}
}
