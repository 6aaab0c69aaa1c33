/*
 * Turns a backup's available drives into rows of drive-letter pickers, one DriveMountControl per
 * drive, all sharing the same controller. Assigning Snapshot rebuilds the rows through SetList,
 * and the new rows replace every existing child control.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WelmeVio.Windows.Forms.Components;
using MountToolLib;

namespace MountToolUI.MountImageWizard.Controls.WizardSteps.MountDriveStep
{
    public partial class DriveMountList : FlowSettingContainer
    {
        private MountImageWizardController controller;
        public MountImageWizardController Controller
        {
            get
            {
                return controller;
            }
            set
            {
                controller = value;
            }
        }

        public DriveMountList()
        {
            InitializeComponent();
        }

        private IBackupInformation snapshot;
        public IBackupInformation Snapshot
        {
            get
            {
                return snapshot;
            }
            set
            {
                snapshot = value;
                // The field is stored before SetList runs, so a null value still clears Snapshot
                // while the displayed rows stay as they were.
                SetList(value);
            }
        }

        private void SetList(IBackupInformation snapshot)
        {
            // A null snapshot leaves the current list untouched.
            if (snapshot == null) return;

            // Reservations are reset before the new controls are built, so each one starts from
            // the controller's full letter set. Controller must be set before Snapshot.
            controller.ResetReservedDriveLetters();

            // All new rows are built before the old ones are cleared, so the swap happens in one
            // Clear and one Add.
            List<DriveMountControl> driveMountCtrls = new List<DriveMountControl>();
            DriveMountControl currCtrl;
            foreach (IMountableDrive currDrive in snapshot.AvailableDrives)
            {
                currCtrl = new DriveMountControl(currDrive, controller);
                driveMountCtrls.Add(currCtrl);
            }
            this.Controls.Clear();
            this.Add(driveMountCtrls.ToArray());
        }

        
    }
}
