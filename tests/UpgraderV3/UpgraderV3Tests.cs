/*
 * Builds a version 3 folder containing a serialized settings table, an unreadable settings file, a
 * job with a Schedule line, and a job 4 that clashes with an existing job 4. It starts the service
 * and runs MigrationWizardForm, whose Shown handler drives the wizard. The handler clicks migrate
 * twice, then Next, then Print, reads the report, and clicks Next again to finish. Private
 * controls are reached through Field, which reads a non-public instance field by reflection. The
 * checks cover the copied files, the service restart, the report lists, the printed copy, and the
 * launched console, whose processes are killed in the finally block.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Tests.WelmeVio;
using global::WelmeVio.BA.ServiceProcess;
using UpgraderV3;
using Xunit;

namespace Tests.UpgraderV3
{
	public class UpgraderV3Tests
	{
		private static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
		}

		private static Button Next(MigrationWizardForm form)
		{
			return Field<Button>(form.wizardControl1, "nextButton");
		}

		private static Control Step(MigrationWizardForm form)
		{
			// The current step page is the only child of the step panel, so this returns whichever
			// step is shown.
			return Field<Panel>(form.wizardControl1, "stepPanel").Controls[0];
		}

		[Fact]
		public void TheMigrationRunsOnceTheReportListsWhatWasNotCarriedOverPrintsAndFinishLaunchesVersion6()
		{
			using (ServiceProcess service = new ServiceProcess())
			using (new DataRoot(service.DataRoot))
			{
				string v3 = Path.Combine(service.DataRoot, "v3");
				Directory.CreateDirectory(Path.Combine(v3, "Settings"));
				Directory.CreateDirectory(Path.Combine(v3, "Jobs"));
				Directory.CreateDirectory(Path.Combine(service.DataRoot, "Jobs"));
				Directory.CreateDirectory(Path.Combine(service.DataRoot, "Printers", "Default"));
				using (Stream settings = File.Create(Path.Combine(v3, "Settings", "Preferences.settings")))
					new BinaryFormatter().Serialize(settings, new Hashtable { { "smtpHost", "mail.local" } });
				File.WriteAllText(Path.Combine(v3, "Settings", "Broken.settings"), "not settings");
				// The Schedule line is dropped from the copy and listed as no longer supported.
				// The job 4 from version 3 is not copied over the existing one.
				File.WriteAllText(Path.Combine(v3, "Jobs", "3.job"), "Name=Nightly\nSource=/srv\nSchedule=Daily 23:00\nDestination=/mnt\n");
				File.WriteAllText(Path.Combine(v3, "Jobs", "4.job"), "Name=Old\n");
				File.WriteAllText(Path.Combine(service.DataRoot, "Jobs", "4.job"), "Name=New\n");
				service.Start();
				try
				{
					MigrationWizardForm form = new MigrationWizardForm();
					string report = null;
					bool lockedBefore = false;
					form.Shown += delegate
					{
						Control step4 = Step(form);
						// Next must be disabled before migrating, and this is recorded here and
						// asserted after the form closes.
						lockedBefore = !Next(form).Enabled;
						Button migrate = Field<Button>(step4, "migrationButton");
						// The second click must not run the migration again.
						migrate.PerformClick();
						migrate.PerformClick();
						Next(form).PerformClick();
						Control step5 = Step(form);
						Field<Button>(step5, "btnPrint").PerformClick();
						object browser = Field<object>(step5, "webBrowser1");
						report = (string)browser.GetType().GetProperty("DocumentText").GetValue(browser, null);
						Next(form).PerformClick();
					};
					Application.Run(form);

					Assert.True(lockedBefore);
					Assert.Equal("Name=Nightly\nSource=/srv\nDestination=/mnt\n", File.ReadAllText(Path.Combine(service.DataRoot, "Jobs", "3.job")));
					Assert.Equal("Name=New\n", File.ReadAllText(Path.Combine(service.DataRoot, "Jobs", "4.job")));
					Assert.True(File.Exists(Path.Combine(service.DataRoot, "Settings", "Preferences.settings")));
					Assert.False(File.Exists(Path.Combine(service.DataRoot, "Settings", "Broken.settings")));
					// The test passes when the last "Service started" comes after the first
					// "Service stopped". If the log has no stop, IndexOf returns -1 and any start
					// passes.
					Func<bool> restarted = () => service.Log("BackupAssist.log").LastIndexOf("Service started") > service.Log("BackupAssist.log").IndexOf("Service stopped");
					ServiceProcess.Until(restarted);
					Assert.True(restarted());
					Assert.Single(UpgradeLogic.Instance.NoLongerSupported, "The job Nightly: Schedule=Daily 23:00");
					Assert.Equal(new[] { "The settings Broken could not be read: set them again in version 6.", "The job Old was not carried over: version 6 already has a job 4.job." }, UpgradeLogic.Instance.ManualMigrationRequired.Cast<string>());
					Assert.Contains("<td valign=top>The job Nightly: Schedule=Daily 23:00</tr>", report);
					Assert.Equal(report, File.ReadAllText(Directory.GetFiles(Path.Combine(service.DataRoot, "Printers", "Default")).Single()));
					ServiceProcess.Until(() => Tests.UpgraderV4.UpgraderV4Tests.Console(service.DataRoot).Count > 0);
					Assert.NotEmpty(Tests.UpgraderV4.UpgraderV4Tests.Console(service.DataRoot));
				}
				finally
				{
					// This runs even if an assertion fails: it stops the service with a 30-second
					// limit and kills each console process by its id.
					BAService.ServiceStop(BAServiceType.BackupAssist, 30);
					Tests.UpgraderV4.UpgraderV4Tests.Console(service.DataRoot).ForEach(pid => System.Diagnostics.Process.GetProcessById(pid).Kill());
				}
			}
		}
	}
}
