using System;
using System.Collections.Generic;
using System.Linq;
using WelmeVio.IO;

namespace MountToolUI.MountImageWizard
{
	/// <summary>
	/// What the mount image wizard's steps share: where the chosen drives go, and the drive letters
	/// the drives have reserved, so that no two drives take the same letter.
	/// </summary>
	public class MountImageWizardController
	{
		private readonly List<DriveLetter> reservedDriveLetters = new List<DriveLetter>();
		private RestoreDestinationType restoreDestinationType;
		private string restoreDestinationPath = string.Empty;

		public event EventHandler<DriveLettersAvailableChangedEventArgs> DriveLettersAvailableChanged;
		public event EventHandler RestoreDestinationTypeChanged;
		public event EventHandler restoreDestinationPathChanged;

		public RestoreDestinationType RestoreDestinationType
		{
			get { return restoreDestinationType; }
			set
			{
				restoreDestinationType = value;
				if (RestoreDestinationTypeChanged != null)
					RestoreDestinationTypeChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The folder the VHD files are copied to.
		/// </summary>
		public string RestoreDestinationPath
		{
			get { return restoreDestinationPath; }
			set
			{
				restoreDestinationPath = value;
				if (restoreDestinationPathChanged != null)
					restoreDestinationPathChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The letters from C: to Z: that no drive of this machine uses and no drive has reserved.
		/// </summary>
		public IEnumerable<DriveLetter> GetAvailableDriveLetters()
		{
			List<string> used = Drive.GetLogicalDrives();
			return Enumerable.Range('C', 'Z' - 'C' + 1).Select(c => new DriveLetter((char)c))
				.Where(letter => !used.Contains(letter.Path, StringComparer.OrdinalIgnoreCase) && !reservedDriveLetters.Contains(letter)).ToList();
		}

		/// <summary>
		/// Gives back the previous letter (if any) and reserves the new one (if any).
		/// </summary>
		public void ReserveDriveLetter(DriveLetter newLetter, DriveLetter previousLetter)
		{
			if (previousLetter != null)
				reservedDriveLetters.Remove(previousLetter);
			if (newLetter != null)
				reservedDriveLetters.Add(newLetter);
			OnDriveLettersAvailableChanged();
		}

		public void ResetReservedDriveLetters()
		{
			reservedDriveLetters.Clear();
			OnDriveLettersAvailableChanged();
		}

		private void OnDriveLettersAvailableChanged()
		{
			if (DriveLettersAvailableChanged != null)
				DriveLettersAvailableChanged(this, new DriveLettersAvailableChangedEventArgs(GetAvailableDriveLetters()));
		}
	}
}
