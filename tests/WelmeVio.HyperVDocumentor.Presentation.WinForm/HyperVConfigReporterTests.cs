/*
 * Tests the documentor's MainForm. First, without a licence, the activation prompt appears and the
 * form is disposed by the time Show returns. Then the licence check is skipped by calling private
 * members by reflection, and the test checks how ticked machines become a saved HTML report. Field
 * and Call reach MainForm's private members, and WriteMachine writes minimal virtual machine
 * configuration XML. Each test gets a fresh DataRoot, and Dispose switches the settings and
 * logging servers off before releasing it.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Tests.WelmeVio;
using global::WelmeVio.HyperVDocumentor.Presentation.WinForm;
using Xunit;

namespace Tests.HyperVConfigReporter
{
	public class HyperVConfigReporterTests : IDisposable
	{
		/// <summary>
		/// Captures the UI culture when the test class is built, so the first test can check that
		/// the form's constructor leaves it unchanged.
		/// </summary>
		private readonly CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
		private readonly DataRoot root = new DataRoot();

		// The form has settings and logs go through its daemons.
		public void Dispose()
		{
			// Both switches are static, so leaving them on would carry over into later tests in
			// the same process.
			global::WelmeVio.Settings.SettingsBase.UseServer = false;
			global::WelmeVio.Daemons.StandardLogging.StandardLoggingDaemonProxy.UseServer = false;
			root.Dispose();
		}

		/// <summary>
		/// Members are looked up on MainForm only; a wrong name gives a null FieldInfo or
		/// MethodInfo, and the next call then throws NullReferenceException.
		/// </summary>
		private static object Field(object owner, string name)
		{
			return typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
		}

		private static void Call(MainForm form, string method, params object[] args)
		{
			typeof(MainForm).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, args);
		}

		private void WriteMachine(string folder, string file, string name)
		{
			Directory.CreateDirectory(folder);
			// The global_id is the file name, and the name element is what the grid and the report
			// headings show; processor and memory values are the same for every machine.
			File.WriteAllText(Path.Combine(folder, file), "<configuration><properties><global_id>" + file + "</global_id><name>" + name +
				"</name></properties><settings><processors><count>2</count></processors><memory><bank><size>2048</size></bank></memory></settings></configuration>");
		}

		[Fact]
		public void WithoutALicenceTheActivationIsOfferedRefusedAndTheWindowCloses()
		{
			using (WindowWatcher watcher = new WindowWatcher("Activate", "OK"))
			{
				MainForm form = new MainForm();
				Assert.Equal(culture, Thread.CurrentThread.CurrentUICulture);
				form.Show();
				// Refusing activation closes the window before Show returns, leaving the form
				// disposed.
				Assert.True(form.IsDisposed);
				Assert.Contains("Product activation", watcher.Seen);
				Assert.Contains("These product keys could not be activated: ", watcher.Seen);
			}
		}

		// Behind the licence check: what the form's Load does once it has passed, on the test data
		// of the developers' setting (three folders above the working folder).
		[Fact]
		public void BehindTheCheckTheTickedMachinesGoIntoTheReportSavedWithItsImagesAndTheHostSecurityWhenAsked()
		{
			string data = Path.Combine(root.Path, "WelmeVio.HyperVDocumentor.UnitTest", "TestData");
			WriteMachine(Path.Combine(data, "VirtualMachines"), "1.xml", "Exchange01");
			WriteMachine(Path.Combine(data, "VirtualMachines"), "2.xml", "FileServer");
			File.WriteAllText(Path.Combine(data, "InitialStore.xml"), "<AzAdminManager><AzApplication><AzRole Name='Administrator'><Member>S-1-5-32-544</Member></AzRole></AzApplication></AzAdminManager>");
			string cwd = Directory.GetCurrentDirectory();
			Directory.CreateDirectory(Path.Combine(root.Path, "a", "b", "c"));
			Directory.SetCurrentDirectory(Path.Combine(root.Path, "a", "b", "c"));
			// A program's base folder ends with a separator, which xunit's domain leaves out.
			AppDomainSetup setup = (AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(AppDomain.CurrentDomain, null);
			// Trimming and then appending leaves exactly one trailing slash, whether or not the
			// base already had one.
			setup.ApplicationBase = setup.ApplicationBase.TrimEnd('/') + "/";
			MainForm form = null;
			try
			{
				form = new MainForm();
				// Fills _configs from the test data found through the working folder set above.
				Call(form, "LoadVirtualMachineConfig");
				CustomDataGridView grid = (CustomDataGridView)Field(form, "gridVirtualMachines");
				grid.DataSource = new BindingSource { DataSource = Field(form, "_configs") };
				// The handle is created after the grid is bound, so the grid has built its rows
				// before the loop reads grid.Rows.
				form.CreateControl();
				Type boxType = typeof(MainForm).GetNestedType("CheckBoxLinkedWithDataGridRow", BindingFlags.NonPublic);
				foreach (DataGridViewRow row in grid.Rows)
				{
					CheckBox box = (CheckBox)Activator.CreateInstance(boxType);
					boxType.GetField("dgrow").SetValue(box, row);
					// Binds the form's private handler by name, so ticking a box runs the same
					// code as in the real form.
					box.CheckedChanged += (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), form, "chkHyperVMachine_CheckedChanged");
					((IList)Field(form, "listHyperVMachineCheckboxes")).Add(box);
				}
				CheckBox[] boxes = ((IList)Field(form, "listHyperVMachineCheckboxes")).Cast<CheckBox>().ToArray();
				CheckBox host = (CheckBox)Field(form, "chkServer");

				string folder = Path.Combine(root.Path, "reports", "Hosts");
				using (WindowWatcher watcher = new WindowWatcher("OK", "No"))
				{
					// Any text box in a window the watcher handles gets folder, so the report is
					// written under reports/Hosts.
					watcher.Fill = window => { foreach (TextBox text in window.Controls.OfType<TextBox>()) text.Text = folder; };
					Call(form, "btnGenerateReport_Click", null, EventArgs.Empty);
					// With no box ticked, only the selection warning is shown and no report is
					// written.
					Assert.Equal(new[] { "No virtual machine selected! Please select the virtual machines you want to generate report." }, watcher.Seen);

					// Ticking the host box selects every machine, and unticking it clears the
					// whole selection again.
					host.Checked = true;
					Assert.Equal(new[] { "Exchange01", "FileServer" }, grid.SelectedConfigs.Select(c => c.Name));
					host.Checked = false;
					Assert.False(grid.HasSelectedVm);
					// Setting the same value twice raises CheckedChanged only once, so the
					// selection holds just FileServer.
					boxes[1].Checked = true;
					boxes[1].Checked = true;
					Assert.Equal(new[] { "FileServer" }, grid.SelectedConfigs.Select(c => c.Name));

					((CheckBox)Field(form, "chkGenerateSecurity")).Checked = true;
					Call(form, "btnGenerateReport_Click", null, EventArgs.Empty);
					// The report file is named after its folder: reports/Hosts gives Hosts.htm.
					string report = File.ReadAllText(Path.Combine(folder, "Hosts.htm"));
					Assert.Contains("<h2>FileServer</h2>", report);
					Assert.DoesNotContain("Exchange01", report);
					// With chkGenerateSecurity ticked, InitialStore.xml and its role member appear
					// in the report.
					Assert.Contains("<h2>InitialStore.xml</h2>", report);
					Assert.Contains("S-1-5-32-544", report);
					Assert.True(File.Exists(Path.Combine(folder, "Imgs", "logo.png")));
					Assert.Contains("<img src=\"Imgs/logo.png\"", report);

					((CheckBox)Field(form, "chkGenerateSecurity")).Checked = false;
					Call(form, "btnGenerateReport_Click", null, EventArgs.Empty);
					Assert.DoesNotContain("Host security", File.ReadAllText(Path.Combine(folder, "Hosts.htm")));
					// The save confirmation is the last dialog of the run, and it offers to open
					// the report in the browser.
					Assert.Equal("The report was saved to " + Path.Combine(folder, "Hosts.htm") + "\n\nDo you want to launch in the default browser", watcher.Seen.Last());
				}
			}
			finally
			{
				// Application.Exit in a later test would close a window left open here.
				if (form != null)
					form.Dispose();
				// The working folder is process-wide, so it is restored even when an assertion
				// fails.
				Directory.SetCurrentDirectory(cwd);
			}
		}
	}
}
