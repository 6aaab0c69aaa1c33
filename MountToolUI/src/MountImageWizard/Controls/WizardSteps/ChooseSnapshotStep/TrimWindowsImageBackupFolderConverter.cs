 /*
  * Adapts VHDBackupHelper's path trimming to the validation converter interface, returning the
  * helper's result for each input string unchanged.
  */
 using System;

using WelmeVio.Windows.Forms.Validation.Convertors;
using MountToolLib.Providers.VHD;

namespace MountToolUI.MountImageWizard.Controls.WizardSteps.ChooseSnapshotStep
{
	public class TrimWindowsImageBackupFolderConverter : IConverter
	{
		public string Convert(string textToConvert)
		{
			return VHDBackupHelper.TrimWindowsImageBackupFolderFromPath(textToConvert);
		}
	}
}
