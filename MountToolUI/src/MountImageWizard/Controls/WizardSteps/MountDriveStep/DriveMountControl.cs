/*
 * Shows one mountable drive as a check box plus a drive-letter drop-down, and records the chosen
 * letter on the IMountableDrive it was given. The constructor fills the drop-down from the
 * controller and subscribes to three controller events, which Dispose in the designer file
 * unsubscribes. Checking the box selects the first letter; that raises SelectedIndexChanged, which
 * reserves the letter with the controller. Unchecking the box clears the selection. Each handler
 * detaches the other handlers it would trigger while it updates the controls, so one change does
 * not start a chain of further events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WelmeVio.IO;
using WelmeVio.Functional;
using MountToolLib;
using WelmeVio.Globalization;

namespace MountToolUI.MountImageWizard.Controls.WizardSteps.MountDriveStep
{
    public partial class DriveMountControl : UserControl
    {
        /// <summary>
        /// LocalizeControl in the constructor uses these attributes to put each string on the named
        /// control and property.
        /// </summary>
        [TargetedLocalizedSetting(new string[] { "destinationPathLabel", "Text" })]
        private static string lsDestinationPathLabelText = "[destination]";

        [TargetedLocalizedSetting(new string[] { "originalVolumeCheckBox", "Text" })]
        private static string lsOriginalVolumeCheckBoxText = "C: (Local Volume)";

        [TargetedLocalizedSetting(new string[] { "mountAsLabel", "Text" })]
        private static string lsMountAsLabelText = "Mount as:";

        /// <summary>
        /// The selection lives on the mountable drive rather than in this control, so the caller
        /// can read the chosen letter from the drive object.
        /// </summary>
        private DriveLetter selectedDriveLetter
        {
            get
            {
                return mountableDrive.MountedDriveLetter;
            }
            set
            {
                mountableDrive.MountedDriveLetter = value;
            }
        }

        private IMountableDrive mountableDrive;
        public IMountableDrive MountableDrive
        {
            get
            {
                return mountableDrive;
            }
            set
            {
                mountableDrive = value;
            }
        }

        public DriveMountControl(IMountableDrive mountableDrive, MountImageWizardController controller)
        {
            InitializeComponent();
            LocalizedSettings.LocalizeControl(this, typeof(DriveMountControl));
            this.controller = controller;
            this.mountableDrive = mountableDrive;

            // Runs after LocalizeControl, so the drive's own source text replaces the localized
            // check box caption.
            originalVolumeCheckBox.Text = mountableDrive.OriginalSourceString;

            mountAsComboBox.Items.Clear();
            // Replaces the designer's placeholder letters with the letters the controller
            // currently offers.
            mountAsComboBox.Items.AddRange(controller.GetAvailableDriveLetters().ToArray());
            controller.DriveLettersAvailableChanged += new EventHandler<DriveLettersAvailableChangedEventArgs>(MountedDriveController_DriveLettersAvailableChanged);
            controller.RestoreDestinationTypeChanged += new EventHandler(controller_RestoreDestinationTypeChanged);
            controller.restoreDestinationPathChanged += new EventHandler(controller_restoreDestinationPathChanged);
            // The type-changed event only reports later changes, so the current destination type
            // is applied once here.
            SetRestoreDestinationType(this.controller.RestoreDestinationType);
        }

        private void controller_restoreDestinationPathChanged(object sender, EventArgs e)
        {
            destinationPathLabel.Text = controller.RestoreDestinationPath.ToString();
        }

        private void controller_RestoreDestinationTypeChanged(object sender, EventArgs e)
        {
            SetRestoreDestinationType(controller.RestoreDestinationType);
        }

        private void SetRestoreDestinationType(RestoreDestinationType restoreDestinationType)
        {
            // Any other destination type leaves visibility as it is.
            switch (restoreDestinationType)
            {
                case RestoreDestinationType.MountVHD:
                    destinationPathLabel.Visible = false;
                    mountAsComboBox.Visible = true;
                    mountAsLabel.Visible = true;
                    break;
                case RestoreDestinationType.CopyVHDFileToPath:
                    // The path is refreshed here as well as in the path-changed handler, so the
                    // label is current when it becomes visible.
                    destinationPathLabel.Text = controller.RestoreDestinationPath.ToString();
                    mountAsComboBox.Visible = false;
                    mountAsLabel.Visible = false;
                    destinationPathLabel.Visible = true;
                    break;
            }
        }

        private MountImageWizardController controller;

        public bool Checked
        {
            get
            {
                return originalVolumeCheckBox.Checked;
            }
        }
        private void MountedDriveController_DriveLettersAvailableChanged(object sender, DriveLettersAvailableChangedEventArgs e)
        {
            // Detaching both handlers stops the rebuild below from reacting to its own changes,
            // such as a reselection reserving the letter again.
            controller.DriveLettersAvailableChanged -= new EventHandler<DriveLettersAvailableChangedEventArgs>(MountedDriveController_DriveLettersAvailableChanged);
            mountAsComboBox.SelectedIndexChanged -= new EventHandler(mountAsComboBox_SelectedIndexChanged);

            // Read before Clear, which would otherwise drop the current selection.
            DriveLetter lastDriveLetter = mountAsComboBox.SelectedItem as DriveLetter;

            mountAsComboBox.Items.Clear();
            mountAsComboBox.Items.AddRange(e.DriveLettersAvailable.ToArray());
            if (lastDriveLetter != null)
            {
                // The previous letter is appended after the new list and reselected, so this
                // control keeps its letter across the refresh.
                mountAsComboBox.Items.Add(lastDriveLetter);
                mountAsComboBox.SelectedItem = lastDriveLetter;
            }

            mountAsComboBox.SelectedIndexChanged += new EventHandler(mountAsComboBox_SelectedIndexChanged);
            controller.DriveLettersAvailableChanged += new EventHandler<DriveLettersAvailableChangedEventArgs>(MountedDriveController_DriveLettersAvailableChanged);
        }

        private void mountAsComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            controller.DriveLettersAvailableChanged -= new EventHandler<DriveLettersAvailableChangedEventArgs>(MountedDriveController_DriveLettersAvailableChanged);
            originalVolumeCheckBox.CheckedChanged -= new EventHandler(originalVolumeCheckBox_CheckedChanged);

            mountAsComboBox.SelectedItem.PerformIfAs<DriveLetter>(driveLetter =>
            {
                // Passes the old letter together with the new one; the old value must be read
                // here, before the next line overwrites it.
                controller.ReserveDriveLetter(driveLetter, selectedDriveLetter);
                selectedDriveLetter = driveLetter;
                // CheckedChanged is detached around this, so checking the box does not reset the
                // drop-down to index 0.
                originalVolumeCheckBox.Checked = true;
            });
            originalVolumeCheckBox.CheckedChanged += new EventHandler(originalVolumeCheckBox_CheckedChanged);
            controller.DriveLettersAvailableChanged += new EventHandler<DriveLettersAvailableChangedEventArgs>(MountedDriveController_DriveLettersAvailableChanged);
        }

        private void originalVolumeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (originalVolumeCheckBox.Checked)
            {
                // Needs at least one letter in the drop-down. Setting the index raises
                // SelectedIndexChanged, which reserves that letter.
                mountAsComboBox.SelectedIndex = 0;
            }
            else
            {
                // Clears the selection, so no letter is shown for an unchecked drive.
                mountAsComboBox.SelectedItem = null;
            }
        }
    }
}
