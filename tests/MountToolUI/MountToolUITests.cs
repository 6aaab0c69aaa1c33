/*
 * Builds a WindowsImageBackup tree with two SERVER1 backups, opens the example program's form on
 * it and works its controls directly. ShowFirstBackup creates the form, selects the first list row
 * and returns the drive rows it shows; Find and Part each locate one control by type, Part also
 * looking one FlowLayoutPanel deep. The form is kept in a field so Dispose can free it before the
 * data root goes. The last two tests use the wizard controller and the path converter with no
 * form.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Tests.WelmeVio;
using global::WelmeVio.IO;
using MountImageExample;
using MountToolUI.MountImageWizard;
using MountToolUI.MountImageWizard.Controls.WizardSteps.ChooseSnapshotStep;
using MountToolUI.MountImageWizard.Controls.WizardSteps.MountDriveStep;
using Xunit;

namespace Tests.MountToolUI
{
	/// <summary>
	/// The controls in the example caller's window, on a Windows image backup folder with two backups
	/// of SERVER1: drives C: and D: and the guest Web1, then drive C: alone.
	/// </summary>
	public class MountToolUITests : IDisposable
	{
		private readonly DataRoot root = new DataRoot();
		private Form form;

		public MountToolUITests()
		{
			// The time shown in the list, 03:04 on 2020-01-02, matches the first folder's name.
			string first = Directory.CreateDirectory(Path.Combine(root.Path, "WindowsImageBackup", "SERVER1", "Backup 2020-01-02 030400")).FullName;
			string second = Directory.CreateDirectory(Path.Combine(root.Path, "WindowsImageBackup", "SERVER1", "Backup 2020-01-03 030400")).FullName;
			File.WriteAllText(Path.Combine(first, "C.vhd"), "");
			File.WriteAllText(Path.Combine(first, "D.vhd"), "");
			// This configuration beside the VHDs supplies the guest name Web1 shown in the row's
			// last column.
			File.WriteAllText(Path.Combine(first, "3f2504e0-4f89-11d3-9a0c-0305e82c3301.xml"), "<configuration><properties><name type='string'>Web1</name></properties></configuration>");
			File.WriteAllText(Path.Combine(second, "C.vhd"), "");
		}

		public void Dispose()
		{
			if (form != null)
				form.Dispose();
			root.Dispose();
		}

		private T Find<T>() where T : Control
		{
			// Single throws on none or several controls of T, so a changed layout fails the test
			// at once.
			return form.Controls.OfType<T>().Single();
		}

		private DriveMountControl[] ShowFirstBackup(string copyFolder)
		{
			form = Program.CreateForm(Path.Combine(root.Path, "WindowsImageBackup"), copyFolder);
			form.Show();
			Find<ListView>().Items[0].Selected = true;
			return Find<DriveMountList>().Controls.OfType<DriveMountControl>().ToArray();
		}

		private static T Part<T>(Control control) where T : Control
		{
			// Looks at direct children and at children of FlowLayoutPanels one level down; Single
			// requires exactly one match across both.
			return control.Controls.OfType<T>().Concat(control.Controls.OfType<FlowLayoutPanel>().SelectMany(p => p.Controls.OfType<T>())).Single();
		}

		[Fact]
		public void ListsTheBackupsAndCheckingADriveTakesTheFirstFreeLetterFromTheOthers()
		{
			// Drives.txt marks C: as in use, so checking the first drive takes D:, the first free
			// letter, and D: then leaves the second drive's list.
			File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(root.Path, "Windows")).FullName, "Drives.txt"), "C: /\n");
			DriveMountControl[] drives = ShowFirstBackup(null);
			Assert.Equal(new[] { "SERVER1", DateTime.Parse("2020-01-02 03:04").ToString("g"), "C:, D:", "Web1" },
				Find<ListView>().Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
			Assert.Equal("C:", Find<ListView>().Items[1].SubItems[2].Text);
			Assert.Equal(new[] { "C:", "D:" }, drives.Select(d => Part<CheckBox>(d).Text));

			Part<CheckBox>(drives[0]).Checked = true;
			Assert.True(drives[0].Checked);
			Assert.Equal(new DriveLetter('D'), drives[0].MountableDrive.MountedDriveLetter);
			Assert.DoesNotContain(new DriveLetter('D'), Part<ComboBox>(drives[1]).Items.Cast<DriveLetter>());
			Assert.DoesNotContain(new DriveLetter('C'), Part<ComboBox>(drives[1]).Items.Cast<DriveLetter>());

			// Choosing F: gives D: back to the other drive's list and takes F: from it, while
			// drive 0 keeps F: in its own list.
			Part<ComboBox>(drives[0]).SelectedItem = new DriveLetter('F');
			Assert.Equal(new DriveLetter('F'), drives[0].MountableDrive.MountedDriveLetter);
			Assert.Contains(new DriveLetter('D'), Part<ComboBox>(drives[1]).Items.Cast<DriveLetter>());
			Assert.DoesNotContain(new DriveLetter('F'), Part<ComboBox>(drives[1]).Items.Cast<DriveLetter>());
			Assert.Contains(new DriveLetter('F'), Part<ComboBox>(drives[0]).Items.Cast<DriveLetter>());
		}

		[Fact]
		public void InCopyModeEachDriveShowsTheFolderInsteadOfALetter()
		{
			// A copy folder replaces each row's letter combo box with a visible label showing that
			// folder.
			DriveMountControl[] drives = ShowFirstBackup("/srv/restored");
			Assert.All(drives, d =>
			{
				Assert.False(Part<ComboBox>(d).Visible);
				Assert.Equal("/srv/restored", d.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Label>().Single(l => l.Visible).Text);
			});
		}

		[Fact]
		public void ReservedLettersLeaveTheListUntilGivenBackOrReset()
		{
			// The handler counts change events: two reserves and one reset give 3; the second
			// reserve takes G: and returns E:, and after the reset 24 letters are free.
			MountImageWizardController controller = new MountImageWizardController();
			int changes = 0;
			controller.DriveLettersAvailableChanged += (sender, e) => changes++;
			controller.ReserveDriveLetter(new DriveLetter('E'), null);
			Assert.DoesNotContain(new DriveLetter('E'), controller.GetAvailableDriveLetters());
			controller.ReserveDriveLetter(new DriveLetter('G'), new DriveLetter('E'));
			Assert.Contains(new DriveLetter('E'), controller.GetAvailableDriveLetters());
			Assert.DoesNotContain(new DriveLetter('G'), controller.GetAvailableDriveLetters());
			controller.ResetReservedDriveLetters();
			Assert.Equal(24, controller.GetAvailableDriveLetters().Count());
			Assert.Equal(3, changes);
		}

		[Fact]
		public void ATypedPathLosesItsWindowsImageBackupPart()
		{
			// The path is cut at a WindowsImageBackup folder, in any case and with anything after
			// it, e.g. E:\WindowsImageBackup\SERVER1 gives E:\ and /media/usb/WindowsImageBackup/
			// gives /media/usb; a path without that folder comes back unchanged.
			TrimWindowsImageBackupFolderConverter converter = new TrimWindowsImageBackupFolderConverter();
			Assert.Equal(@"E:\", converter.Convert(@"E:\WindowsImageBackup\SERVER1"));
			Assert.Equal(@"\\nas\backups", converter.Convert(@"\\nas\backups\windowsimagebackup"));
			Assert.Equal("/media/usb", converter.Convert("/media/usb/WindowsImageBackup/"));
			Assert.Equal(@"E:\Backups", converter.Convert(@"E:\Backups"));
		}
	}
}
