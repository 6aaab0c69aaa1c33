using System;
using System.Windows.Forms;

using WelmeVio.Globalization;
using WelmeVio.Windows.Forms.Wizard;

namespace UpgraderV3
{
    /// <summary>
    /// Hosts the migration wizard: the Migrate step, then the Finished step with the report.
    /// Finishing or cancelling closes it.
    /// </summary>
    public class MigrationWizardForm : Form
    {
        [TargetedLocalizedSetting(new String[] { "Text" })]
        protected static String lsText = "BackupAssist v3 to v6 settings migration";

        public WizardControl wizardControl1;

        public MigrationWizardForm()
        {
            this.wizardControl1 = new WizardControl();
            this.wizardControl1.Dock = DockStyle.Fill;
            this.wizardControl1.SideBarVisible = false;
            this.wizardControl1.Finish += new FinishHandler(this.Close);
            this.wizardControl1.Close += new CloseHandler(this.Close);
            this.ClientSize = new System.Drawing.Size(616, 560);
            this.Controls.Add(this.wizardControl1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "BackupAssist v3 to v6 settings migration";
            LocalizedSettings.LocalizeControl(this, typeof(MigrationWizardForm));

            // The steps find this form through FindForm, so they are added once the control is on it.
            this.wizardControl1.AddStep(new Step4());
            this.wizardControl1.AddStep(new Step5());
            this.wizardControl1.Ready();
        }
    }
}
