/*
 * The first test runs UninstallComponents.exe with "c" and with no arguments, both of which must
 * exit with 0 and log nothing. It then writes two unreadable licence stores and expects each to
 * read as no licence with the trial over. The second test writes a licence with three products, of
 * which only KEY-A and KEY-B are activated, and starts SmtpReceiver.exe on a free port. It saves
 * mail settings pointing there and calls the program's private DeactivateKeys method through
 * reflection. The deactivation is refused and logged, and the mail sent from the support form
 * lists both activated keys.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Tests.WelmeVio;
using UninstallComponents;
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

				// A store that cannot be read is no store: unlicensed, trial over.
				using (new DataRoot(run.DataRoot))
				{
					Directory.CreateDirectory(Path.Combine(run.DataRoot, "Licensing"));
					// The first store is cut off mid-element and the second has a trial date that
					// does not parse. Both must give an expired trial and no primary product.
					foreach (string store in new[] { "<Licence trialExpires='2999-01-01'><Product", "<Licence trialExpires='garbage'><Product key='K' primary='true'/></Licence>" })
					{
						File.WriteAllText(Path.Combine(run.DataRoot, "Licensing", "Licence.xml"), store);
						Assert.True(global::WelmeVio.BA.Licensing.BAProductManager.GetInstance().IsTrialExpired);
						Assert.Null(global::WelmeVio.Licensing.ProductManager.GetInstance().PrimaryProduct);
					}
				}
			}
		}

		[Fact]
		public void BehindTheCheckTheServerRefusesBothActivationsAndTheSupportMailGoesToTheSavedServer()
		{
			using (DataRoot root = new DataRoot())
			{
				Directory.CreateDirectory(Path.Combine(root.Path, "Licensing"));
				File.WriteAllText(Path.Combine(root.Path, "Licensing", "Licence.xml"), "<Licence><Product name='Main' key='KEY-A' primary='true'/><Product name='Extra' key='KEY-B'/>"
					+ "<Product name='Unused' key='KEY-C'/><Activation key='KEY-A' code='1'/><Activation key='KEY-B' code='2'/></Licence>");
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				string inbox = Path.Combine(root.Path, "inbox");
				using (Process receiver = Process.Start(new ProcessStartInfo("mono", Path.Combine(ServiceProcess.Bin, "SmtpReceiver.exe") + " " + port + " " + inbox) { UseShellExecute = false }))
				{
					// Polls for up to ten seconds until the receiver accepts a TCP connection.
					ServiceProcess.Until(() => { try { new TcpClient("127.0.0.1", port).Close(); return true; } catch (SocketException) { return false; } });
					new MailServer { Enabled = true, Host = "127.0.0.1", Port = port, FromAddress = new MailAddress("Admin <admin@example.com>") }.SaveSettings();
					// The program's deactivation, as it runs once the licence grants the install capability.
					object program = Activator.CreateInstance(typeof(DeactivateSupportForm).Assembly.GetType("UninstallComponents.Program"), new object[] { new string[0] });
					using (WindowWatcher watcher = new WindowWatcher("Send"))
					{
						program.GetType().GetMethod("DeactivateKeys", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(program, null);
						// The form is the only window the watcher sees, and its Send button is
						// what mails the request.
						Assert.Equal(new[] { "DeactivateSupportForm" }, watcher.Seen);
					}
					// The receiver is stopped and awaited before the inbox is read.
					receiver.Kill();
					receiver.WaitForExit();
				}
				Assert.Contains("Auto deactivate failed", File.ReadAllText(Path.Combine(root.Path, "Logs", "AlternateLog.txt")));
				string mail = File.ReadAllText(Path.Combine(inbox, "1.eml"));
				Assert.Contains("Subject: PrineRex License Deactivate Request (uninstalled from " + Environment.MachineName + ")", mail);
				Assert.Contains("To: support@vendor-support.example", mail);
				Assert.Contains("admin@example.com", mail);
				// Carriage returns are removed so the check holds with either line ending; the two
				// activated keys must appear on consecutive lines.
				Assert.Contains("\nKEY-A\nKEY-B\n", mail.Replace("\r", ""));
			}
		}
	}
}
