/*
 * Runs the version 4 migration wizard end to end. Each test starts the wizard form on its own STA
 * thread through Run and acts on it from the form's Shown handler. It then joins that thread with
 * a timeout, so a wizard that never closes fails the test instead of hanging it. Private Step1
 * controls are read by reflection, and FindStep and Buttons walk the control tree recursively to
 * find the step and the wizard's buttons. The migration test runs two service processes to check
 * that only the one on its own data root is restarted; the finally blocks restore
 * V4SettingsMigrated and stop what was started.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
using Tests.WelmeVio;
using global::WelmeVio.BA.ServiceProcess;
using global::WelmeVio.Commands.Remoting;
using global::WelmeVio.Settings;
using global::WelmeVio.BackupAssist.Setup;
using UpgraderV4;
using Xunit;

namespace Tests.UpgraderV4
{
	public class UpgraderV4Tests
	{
		// Runs the wizard's window in a message loop of its own, as Program does, until it closes.
		private static Thread Run(Action<MigrationWizardV4Form> shown)
		{
			// Application.Run needs a message loop on a thread of its own, so the form is both
			// built and run inside this thread.
			Thread loop = new Thread(() =>
			{
				MigrationWizardV4Form form = new MigrationWizardV4Form();
				// Shown fires on the loop's own thread once the window is first displayed, so the
				// callback can click controls directly without Invoke.
				form.Shown += delegate { shown(form); };
				Application.Run(form);
			});
			// The apartment must be set before Start; WinForms controls and their dialogs need a
			// single-threaded apartment.
			loop.SetApartmentState(ApartmentState.STA);
			loop.Start();
			// Callers join the returned thread, and Join returns false when its timeout passes,
			// which is what the tests assert against.
			return loop;
		}

		[Fact]
		public void WithoutVersion4DataTheErrorIsShownAndTheWizardEnds()
		{
			using (new DataRoot())
			using (WindowWatcher watcher = new WindowWatcher("OK"))
			{
				// The callback does nothing: with no v4 folder under the fresh data root the
				// wizard ends by itself, and Join within 30 seconds proves it closed.
				Assert.True(Run(form => { }).Join(30000));
				Assert.Contains("Migration cannot proceed because there are no version 4 settings available, or they are corrupt.", watcher.Seen);
			}
		}

		[Fact]
		public void TheMigrationRestartsTheServiceCopiesTheDataTriesTheKeysAndFinishLaunchesVersion6()
		{
			using (ServiceProcess other = new ServiceProcess())
			using (ServiceProcess service = new ServiceProcess())
			using (new DataRoot(service.DataRoot))
			{
				// The v4 tree mirrors the version 6 layout: Settings holds a
				// BinaryFormatter-serialised Hashtable and Jobs holds job files.
				string v4 = Path.Combine(service.DataRoot, "v4");
				Directory.CreateDirectory(Path.Combine(v4, "Settings"));
				Directory.CreateDirectory(Path.Combine(v4, "Jobs"));
				using (Stream settings = File.Create(Path.Combine(v4, "Settings", "Preferences.settings")))
					new BinaryFormatter().Serialize(settings, new Hashtable { { "smtpHost", "mail.local" } });
				// Job 7 exists only in v4, so it should be copied; job 1 exists in both, and the
				// assertions expect the version 6 copy to be kept and the skip to be logged.
				File.WriteAllText(Path.Combine(v4, "Jobs", "7.job"), "Name=Old\n");
				File.WriteAllText(Path.Combine(v4, "Jobs", "1.job"), "Name=V4 Weekly\n");
				Directory.CreateDirectory(Path.Combine(service.DataRoot, "Jobs"));
				File.WriteAllText(Path.Combine(service.DataRoot, "Jobs", "1.job"), "Name=V6 Existing\n");
				// The licence carries one key, and the test expects its activation to fail with a
				// known message.
				File.WriteAllText(Path.Combine(v4, "Licence.xml"), "<Licence><Product name='v5' key='V5-LEGACY-KEY' primary='true'/></Licence>");
				// A service of another data root, on ports of its own, which the migration leaves alone.
				Environment.SetEnvironmentVariable("BACKUPASSIST_DATA", other.DataRoot);
				RemotingSettings.IpcPortName = "Other" + Guid.NewGuid().ToString("N");
				RemotingSettings.TcpPort = 0;
				// The save happens while BACKUPASSIST_DATA points at the other root, so only that
				// root gets the unique IPC name and port 0; the variable is switched back before
				// either service starts.
				StaticSettings.Save(typeof(RemotingSettings));
				Environment.SetEnvironmentVariable("BACKUPASSIST_DATA", service.DataRoot);
				other.Start();
				service.Start();
				// Read before the migration so the finally block can put the machine-wide value
				// back; null means it did not exist and is deleted afterwards.
				string migrated = new BackupAssistRegistry().GetValue("V4SettingsMigrated");
				Step1 step = null;
				try
				{
					using (WindowWatcher watcher = new WindowWatcher("OK", "Finish"))
					{
						Thread loop = Run(form =>
						{
							// migrationButton is a private field of Step1, so it is read by
							// reflection and clicked on the form's own thread.
							step = FindStep(form);
							((Button)typeof(Step1).GetField("migrationButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(step)).PerformClick();
						});
						// Allows up to three minutes, because the migration restarts the service
						// and tries the keys before the window closes.
						Assert.True(loop.Join(180000));
						Assert.Contains("These product keys could not be activated: V5-LEGACY-KEY", watcher.Seen);
					}
					Assert.True(File.Exists(Path.Combine(service.DataRoot, "Settings", "Preferences.settings")));
					Assert.True(File.Exists(Path.Combine(service.DataRoot, "Jobs", "7.job")));
					// The existing version 6 job must keep its content; the v4 job with the same
					// name is skipped and logged instead.
					Assert.Equal("Name=V6 Existing\n", File.ReadAllText(Path.Combine(service.DataRoot, "Jobs", "1.job")));
					Assert.Contains("The job 1.job was not carried over: version 6 already has a job 1.job.", service.Log("BackupAssist.log"));
					// The service on the other data root must still be running after the
					// migration.
					Assert.False(other.HasExited);
					// A fresh migrator built over the registry reports HasMigrated, which shows
					// the migration left its flag set.
					Assert.True(new BackupAssistV4Migrator(new BackupAssistRegistry(), new V4DataFinder("")).HasMigrated);
					// Only the log after the first "Service stopped" is searched, so "Service
					// started" must come from the restart, not from service.Start above.
					Assert.Contains("Service started", service.Log("BackupAssist.log").Substring(service.Log("BackupAssist.log").IndexOf("Service stopped")));
					// The console appears some time after the wizard ends, so the test waits until
					// Console finds at least one process.
					ServiceProcess.Until(() => Console(service.DataRoot).Count > 0);
					Assert.NotEmpty(Console(service.DataRoot));
				}
				finally
				{
					// The value is in the LocalMachine hive and outlives the test, so it is
					// deleted or reset to keep later runs independent.
					if (migrated == null)
						Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\BackupAssist").DeleteValue("V4SettingsMigrated", false);
					else
						new BackupAssistRegistry().SetValue("V4SettingsMigrated", migrated);
					// Stops the service and kills the console processes launched on this data
					// root, so they do not outlive the test.
					BAService.ServiceStop(BAServiceType.BackupAssist, 30);
					Console(service.DataRoot).ForEach(pid => System.Diagnostics.Process.GetProcessById(pid).Kill());
				}
			}
		}

		[Fact]
		public void AMigrationWithAFailedStepIsNotShownAsSucceededAndOffersCancel()
		{
			// Version 4 settings, and no service running: stopping it fails.
			using (DataRoot root = new DataRoot())
			{
				Directory.CreateDirectory(Path.Combine(root.Path, "v4", "Settings"));
				using (Stream settings = File.Create(Path.Combine(root.Path, "v4", "Settings", "Preferences.settings")))
					new BinaryFormatter().Serialize(settings, new Hashtable { { "smtpHost", "mail.local" } });
				// Each default is the opposite of the expected outcome, so the assertions fail if
				// the callback never runs.
				bool succeededShown = true, finishEnabled = true, cancelEnabled = false;
				try
				{
					Thread loop = Run(form =>
					{
						Step1 step = FindStep(form);
						((Button)typeof(Step1).GetField("migrationButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(step)).PerformClick();
						// PerformClick raises Click synchronously on this thread, so these reads
						// see whatever the click handler left behind.
						succeededShown = ((Label)typeof(Step1).GetField("migrationSuccessfulLabel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(step)).Visible;
						// Single throws if there is no button with that text, or more than one,
						// anywhere in the form.
						Button finish = Buttons(form).Single(b => b.Text == "Finish"), cancel = Buttons(form).Single(b => b.Text == "Cancel");
						finishEnabled = finish.Enabled;
						cancelEnabled = cancel.Enabled;
						// BeginInvoke queues Close until after the Shown callback returns; closing
						// the form then ends the message loop and the thread.
						form.BeginInvoke(new MethodInvoker(form.Close));
					});
					Assert.True(loop.Join(180000));
					Assert.False(succeededShown);
					Assert.False(finishEnabled);
					Assert.True(cancelEnabled);
					// Even with a failed step, the settings file is still copied into the version
					// 6 layout.
					Assert.True(File.Exists(Path.Combine(root.Path, "Settings", "Preferences.settings")));
				}
				finally
				{
					// Stops any service the migration may have started.
					BAService.ServiceStop(BAServiceType.BackupAssist, 30);
				}
			}
		}

		/// <summary>
		/// Depth-first walk that yields every Button below parent, not parent itself, and also
		/// searches inside each button's own children.
		/// </summary>
		private static System.Collections.Generic.IEnumerable<Button> Buttons(Control parent)
		{
			foreach (Control child in parent.Controls)
			{
				if (child is Button)
					yield return (Button)child;
				foreach (Button button in Buttons(child))
					yield return button;
			}
		}

		// The processes of the version 6 console, BackupAssist.exe, that a test started on its data root.
		internal static System.Collections.Generic.List<int> Console(string dataRoot)
		{
			System.Collections.Generic.List<int> pids = new System.Collections.Generic.List<int>();
			// Entries of /proc that are not processes, processes that vanish, or files that cannot
			// be read all throw, and the empty catch skips them. Entries in environ end with a NUL
			// byte, so appending \0 matches the data root exactly, not as the prefix of a longer
			// path.
			foreach (string process in Directory.GetDirectories("/proc"))
				try
				{
					if (File.ReadAllText(Path.Combine(process, "cmdline")).Contains("BackupAssist.exe")
						&& File.ReadAllText(Path.Combine(process, "environ")).Contains("BACKUPASSIST_DATA=" + dataRoot + "\0"))
						pids.Add(int.Parse(Path.GetFileName(process)));
				}
				catch (Exception) { }
			return pids;
		}

		/// <summary>
		/// Depth-first search that returns the first Step1 below parent, or null if there is none;
		/// a child that is itself a Step1 is returned without searching inside it.
		/// </summary>
		private static Step1 FindStep(Control parent)
		{
			foreach (Control child in parent.Controls)
			{
				Step1 step = child as Step1 ?? FindStep(child);
				if (step != null)
					return step;
			}
			return null;
		}
	}
}
