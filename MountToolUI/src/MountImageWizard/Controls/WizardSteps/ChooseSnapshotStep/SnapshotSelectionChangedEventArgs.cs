/*
 * Carries the snapshot picked in the snapshot-choosing step to subscribers of a selection-changed
 * event, read back through a get-only property.
 */
using System;
using MountToolLib;

namespace MountToolUI.MountImageWizard.Controls.WizardSteps.ChooseSnapshotStep
{
    public class SnapshotSelectionChangedEventArgs : EventArgs
    {
        public SnapshotSelectionChangedEventArgs(IBackupInformation selectedSnapshot)
        {
            snapshot = selectedSnapshot;
        }

        /// <summary>
        /// Set once in the constructor and never reassigned here.
        /// </summary>
        private IBackupInformation snapshot;
        public IBackupInformation SelectedSnapshot
        {
            get
            {
                return snapshot;
            }
        }
    }
}
