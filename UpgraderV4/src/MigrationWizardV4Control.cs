using System;
using System.Windows.Forms;

using WelmeVio.BackupAssist.Setup;
using WelmeVio.Globalization;
using WelmeVio.Windows.Forms.Popups;

namespace UpgraderV4
{
    [Serializable]
    public class MigrationWizardV4Control: WelmeVio.Windows.Forms.Wizard.WizardControl
    {
        #region variables

        private BackupAssistV4Migrator migrator;
        #endregion
        [LocalizedSettingAttribute]
        protected static string STR_BackupAssistMigration;

        [LocalizedSettingAttribute]
        protected static string STR_MigrationCannotProceedBecauseThereAreNoVersion4S;
        #region publics
        public BackupAssistV4Migrator Migrator
        {
            get { return this.migrator; }
        }
        #endregion

        #region constructors and destructors
        /// <summary>
        /// Defaults are assigned before Load so that Load can override them with localized text;
        /// reversing the order would discard the translations.
        /// </summary>
        static MigrationWizardV4Control()
        {
            //Initialize default strings
            MigrationWizardV4Control.STR_BackupAssistMigration = "BackupAssist - Migration";
            MigrationWizardV4Control.STR_MigrationCannotProceedBecauseThereAreNoVersion4S = "Migration cannot proceed because there are no version 4 settings available, or they are corrupt.";

            //Localize the userinterface
            LocalizedSettings.Load(typeof(MigrationWizardV4Control));
        }
        public MigrationWizardV4Control()
        {
            BackupAssistRegistry registry = new BackupAssistRegistry();
            // Old settings are searched for under the machine-wide application data folder, not
            // the per-user one.
            V4DataFinder dataFinder = new V4DataFinder(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
			
            // Create the migrator
            this.migrator = new BackupAssistV4Migrator(registry, dataFinder);

            // Create a timer that fires once after 0.1 seconds
            Timer oneTimeTimer = new Timer();
            // The settings check is deferred to a Windows Forms timer, so it runs on the UI thread
            // only once the message loop is pumping. That is after the constructor returns and the
            // form exists to show the error over.
            oneTimeTimer.Interval = 100;
            oneTimeTimer.Tick += this.oneTimeTimer_Tick;
            oneTimeTimer.Enabled = true;
			
            // Create the steps used in the wizard and add them to the wizard
            
            // Version 4 and 5 settings found step
            this.step1 = new Step1(new Step1.Step1Controller(this.migrator, this));
            this.AddStep(this.step1);
            
			// Must follow every AddStep call.
			this.Ready(); // This just tells the wizard that it can begin, without adding any more steps.
        }
        #endregion
        private Step1 step1;
        #region event handlers

        // This event-handler makes sure the wizard closes if no version 4 settings are available.
        private void oneTimeTimer_Tick(object sender, EventArgs e)
        {
            ((Timer)sender).Enabled = false; // Turn it off immediatly :)

            // With no usable settings the whole application exits, so Finish is never reached and
            // HasMigrated is never set.
            if (this.migrator.HasSettingsAvailable == false)
            {
                this.step1.Enabled = false;
                ErrorPopup.Show(MigrationWizardV4Control.STR_BackupAssistMigration, MigrationWizardV4Control.STR_MigrationCannotProceedBecauseThereAreNoVersion4S);
                Application.Exit();
            }
        }
        #endregion
    }
}
