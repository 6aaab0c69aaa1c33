using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MountToolLib;
using MountToolLib.Mountables;
using MountToolLib.Providers.VHD;
using MountToolLib.Providers.VSS.Writers;
using MountToolUI.MountImageWizard;
using MountToolUI.MountImageWizard.Controls.WizardSteps.ChooseSnapshotStep;
using MountToolUI.MountImageWizard.Controls.WizardSteps.MountDriveStep;

namespace MountImageExample
{
	/// <summary>
	/// An example caller of the MountToolUI controls, the mount image wizard's part: the backups
	/// found in a folder, and a letter choice for each drive of the one selected.
	/// </summary>
	public class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			if (args.Length == 0)
			{
				Console.Error.WriteLine("MountImageExample <backup folder> [<folder to copy the VHD files to>]");
				return;
			}
			Form form;
			try
			{
				form = CreateForm(args[0], args.Length > 1 ? args[1] : null);
			}
			catch (IOException e)
			{
				// E.g. a folder that holds no WindowsImageBackup.
				Console.Error.WriteLine(e.Message);
				Environment.ExitCode = 1;
				return;
			}
			Application.Run(form);
		}

		/// <summary>
		/// With a copy folder, the drives are to be copied there rather than mounted.
		/// </summary>
		public static Form CreateForm(string backupFolder, string copyFolder)
		{
			MountImageWizardController controller = new MountImageWizardController();
			if (copyFolder != null)
			{
				controller.RestoreDestinationPath = copyFolder;
				controller.RestoreDestinationType = RestoreDestinationType.CopyVHDFileToPath;
			}
			Form form = new Form { Text = "Mount image: " + backupFolder, ClientSize = new System.Drawing.Size(560, 400) };
			ListView snapshots = new ListView { View = View.Details, FullRowSelect = true, Dock = DockStyle.Top, Height = 160, HideSelection = false };
			snapshots.Columns.Add("Machine", 100);
			snapshots.Columns.Add("Date", 130);
			snapshots.Columns.Add("Drives", 150);
			snapshots.Columns.Add("Guests", 150);
			DriveMountList drives = new DriveMountList { Controller = controller, Dock = DockStyle.Fill };
			snapshots.SelectedIndexChanged += (sender, e) =>
			{
				if (snapshots.SelectedItems.Count == 1)
					drives.Snapshot = ((SnapshotObjectListItem)snapshots.SelectedItems[0]).SnapshotObject;
			};
			string images = Path.Combine(VHDBackupHelper.TrimWindowsImageBackupFolderFromPath(backupFolder), VHDBackupHelper.WindowsImageBackupFolder);
			foreach (string computer in Directory.GetDirectories(images).OrderBy(f => f))
				foreach (string backup in Directory.GetDirectories(computer, "Backup *").OrderBy(f => f))
					snapshots.Items.Add(new SnapshotObjectListItem(new BackupFolder(backup)));
			form.Controls.Add(drives);
			form.Controls.Add(snapshots);
			return form;
		}
	}

	/// <summary>
	/// One backup of a Windows image backup folder: WindowsImageBackup\&lt;Computer&gt;\Backup
	/// yyyy-MM-dd HHmmss\, holding a VHD file per drive (named after the drive) and the
	/// configurations of the virtual machines backed up with it.
	/// </summary>
	[Serializable]
	class BackupFolder : IBackupInformation, IBackupLocationProperties
	{
		private readonly string folder;

		public BackupFolder(string folder)
		{
			this.folder = folder;
		}

		public string OriginalMachineName { get { return Path.GetFileName(Path.GetDirectoryName(folder)); } }

		public DateTime DateTime { get { return DateTime.ParseExact(Path.GetFileName(folder), "'Backup 'yyyy-MM-dd HHmmss", CultureInfo.InvariantCulture); } }

		public DateTime RestorePoint { get { return DateTime; } }

		public bool IsVSSBackup { get { return false; } }

		public IMountableDrive[] AvailableDrives
		{
			get
			{
				return Directory.GetFiles(folder, "*.vhd").OrderBy(f => f)
					.Select(vhd => (IMountableDrive)new VHDMountableDrive(this, vhd, Path.GetFileNameWithoutExtension(vhd) + ":")).ToArray();
			}
		}

		public IBackupInformation[] AvailableGuests
		{
			get
			{
				return Directory.GetFiles(folder, "*.xml").OrderBy(f => f).Select(xml =>
				{
					HyperVSnapshotXMLDataProvider provider = new HyperVSnapshotXMLDataProvider();
					provider.LoadHyperVSnapshotXMLFile(xml);
					return provider.GetBackupInformation();
				}).ToArray();
			}
		}
	}
}
