/*
 * Carries the list of letters from C: to Z: that neither this machine nor any wizard drive holds;
 * the controller raises it after each reservation change.
 */
using System;
using System.Collections.Generic;
using WelmeVio.IO;

namespace MountToolUI.MountImageWizard
{
	public class DriveLettersAvailableChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Stored as given: the controller passes a finished list.
		/// </summary>
		private readonly IEnumerable<DriveLetter> driveLettersAvailable;

		public DriveLettersAvailableChangedEventArgs(IEnumerable<DriveLetter> driveLettersAvailable)
		{
			this.driveLettersAvailable = driveLettersAvailable;
		}

		public IEnumerable<DriveLetter> DriveLettersAvailable
		{
			get { return driveLettersAvailable; }
		}
	}
}
