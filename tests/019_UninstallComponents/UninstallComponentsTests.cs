using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Tests.WelmeVio;
using UninstallComponents;
using global::WelmeVio.BA.Notifications;
using global::WelmeVio.Licensing;
using global::WelmeVio.Web.Mail;
using Xunit;

namespace Tests.UninstallComponents
{
	public class UninstallComponentsTests
	{
		[Fact]
		public void TheCheckReportsNoLicenceAndNoTrialAndTheCleanUpDeactivatesNothingWithoutTheInstallCapability()
		{
			using (ServiceProcess run = new ServiceProcess())
			{
				Directory.CreateDirectory(run.DataRoot);
				run.Run("UninstallComponents.exe", "c", run.DataRoot);
				Assert.Equal(0, run.ExitCode);
				run.Run("UninstallComponents.exe", "", run.DataRoot);
				Assert.Equal(0, run.ExitCode);
				Assert.Equal("", run.Log("AlternateLog.txt"));
			}
		}

		[Fact]
		public void BehindTheCheckTheServerRefusesAndTheSupportMailGoesToTheSavedServer()
		{
			using (DataRoot root = new DataRoot())
			{
				Assert.True(new DeactivationProcess().Deactivate());
				Assert.Empty(ProductManager.GetInstance().Products);
				Assert.Null(ActivationManager.GetInstance()["ANY"]);

				foreach (string button in new[] { "Send", "MailTo", "Cancel" })
					using (DeactivateSupportForm form = new DeactivateSupportForm("Deactivate", "Keys:\nA"))
					using (new WindowWatcher(button))
					{
						DialogResult result = form.ShowDialog();
						Assert.Equal(button == "Cancel" ? DialogResult.Cancel : DialogResult.OK, result);
						Assert.Equal(button == "Send" ? DeactivateSupportAction.SendEmail : button == "MailTo" ? DeactivateSupportAction.MailTo : DeactivateSupportAction.None, form.ActionRequired);
						Assert.Equal("Deactivate", form.MessageSubject);
					}

				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				string inbox = Path.Combine(root.Path, "inbox");
				using (Process receiver = Process.Start(new ProcessStartInfo("mono", Path.Combine(ServiceProcess.Bin, "SmtpReceiver.exe") + " " + port + " " + inbox) { UseShellExecute = false }))
				{
					System.Threading.Thread.Sleep(1000);
					MailServer server = new MailServer { Enabled = true, Host = "127.0.0.1", Port = port, FromAddress = new MailAddress("Admin <admin@example.com>") };
					server.SaveSettings();
					Assert.True(MailServer.CreateInstanceUsingSavedSettings().Enabled);
					MailRecipients recipients = new MailRecipients();
					recipients.AddTo(new MailAddress("support@vendor-support.example"));
					NotificationService.GetInstance().SendEmail(recipients, new MailContent { Subject = "Licence Deactivate Request", PlainTextBody = "Keys:\nA" });
					receiver.Kill();
				}
				string mail = File.ReadAllText(Path.Combine(inbox, "1.eml"));
				Assert.Contains("Subject: Licence Deactivate Request", mail);
				Assert.Contains("To: support@vendor-support.example", mail);
				Assert.Contains("admin@example.com", mail);
			}
		}
	}
}
