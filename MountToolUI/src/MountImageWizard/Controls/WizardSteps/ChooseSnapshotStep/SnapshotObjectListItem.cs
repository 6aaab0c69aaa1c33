/*
 * Builds one list-view row for a backup snapshot, keeping the snapshot so the row can be mapped
 * back to it. The machine name is the row text, and the sub-items hold the formatted date, the
 * drive source strings and the guest machine names, each list joined with commas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using MountToolLib;
using MountToolUI.Helpers;

namespace MountToolUI.MountImageWizard.Controls.WizardSteps.ChooseSnapshotStep
{
	public class SnapshotObjectListItem : ListViewItem
	{
		IBackupInformation snapshotObject;

		public SnapshotObjectListItem(IBackupInformation snapshotObject)
		{
			this.snapshotObject = snapshotObject;

			Text = snapshotObject.OriginalMachineName;
			// This placeholder stays in the row if reading or joining the drives throws an
			// ApplicationException.
			string availableDrivesString = "<2008 R2 drives>";
			try
			{
				availableDrivesString = GetDriveLettersString(snapshotObject.AvailableDrives);
			}
			catch (ApplicationException)
			{
			}

			string guestsString = GetGuestsString(snapshotObject.AvailableGuests);
			// Sub-items follow the name in this order, which decides which column each one fills.
			SubItems.AddRange(new string[] {
				StringFormatHelper.GetDateTimeString(snapshotObject.DateTime),
				availableDrivesString,
				guestsString
			});
		}

		public IBackupInformation SnapshotObject
		{
			get
			{
				return snapshotObject;
			}
			set
			{
				snapshotObject = value;
			}
		}

		string GetDriveLettersString(IMountableDrive[] drives)
		{
			StringBuilder returnString = new StringBuilder();

			foreach (IMountableDrive drive in drives)
				returnString.Append(drive.OriginalSourceString + ", ");

			// Every entry adds ", ", so trimming removes the last separator: "C:, D:, " becomes
			// "C:, D:". An empty array gives an empty string.
			return returnString.ToString().TrimEnd(',', ' ');
		}

		string GetGuestsString(IBackupInformation[] guests)
		{
			StringBuilder returnString = new StringBuilder();

			foreach (IBackupInformation guest in guests)
				returnString.Append(guest.OriginalMachineName + ", ");

			// Guest names are joined and trimmed the same way as the drives.
			return returnString.ToString().TrimEnd(',', ' ');
		}
	}
}
