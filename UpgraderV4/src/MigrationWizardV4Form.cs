/*
 * Hosts the migration wizard as a fixed-border window whose only control fills it. When the wizard
 * raises Finish, the form marks its migrator as migrated and closes; the wizard's Close event
 * closes the form without setting that mark.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using WelmeVio.Globalization;

namespace UpgraderV4
{
    public class MigrationWizardV4Form: Form
    {
        [TargetedLocalizedSetting(new String[] { "Text" })]
        protected static String lsText = "BackupAssist v4/v5 to v6 settings migration";

		private System.ComponentModel.IContainer components;
        public MigrationWizardV4Control wizardControl1;

        public MigrationWizardV4Form()
        {
            InitializeComponent();

            // Runs after InitializeComponent so the localized lsText replaces the Text the
            // designer set.
            LocalizedSettings.LocalizeControl(this, typeof(MigrationWizardV4Form));
        }

        private void wizardControl1_Finish()
        {
            // Only the Finish path sets HasMigrated; leaving through Close leaves it as it was.
            wizardControl1.Migrator.HasMigrated = true;
            Close();
        }

        private void wizardControl1_Close()
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MigrationWizardV4Form));
            this.wizardControl1 = new MigrationWizardV4Control();
            this.SuspendLayout();
            // 
            // wizardControl1
            // 
            this.wizardControl1.AllowMouseBack = false;
            this.wizardControl1.BackColor = System.Drawing.SystemColors.Control;
            this.wizardControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardControl1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.wizardControl1.Location = new System.Drawing.Point(0, 0);
            this.wizardControl1.Name = "wizardControl1";
            this.wizardControl1.SideBarVisible = false;
            this.wizardControl1.Size = new System.Drawing.Size(521, 515);
            this.wizardControl1.TabIndex = 0;
            this.wizardControl1.Finish += new WelmeVio.Windows.Forms.Wizard.FinishHandler(this.wizardControl1_Finish);
            this.wizardControl1.Close += new WelmeVio.Windows.Forms.Wizard.CloseHandler(this.wizardControl1_Close);
            // 
            // MigrationWizardV4Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(521, 515);
            this.Controls.Add(this.wizardControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(527, 800);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(527, 540);
            this.Name = "MigrationWizardV4Form";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "BackupAssist v4/v5 to v6 settings migration";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
