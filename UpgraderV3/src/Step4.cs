/*
 * A wizard page that shows the upgrade's activities as a tree and runs the migration once.
 * WizardInitialize gets an activity collection from the shared UpgradeLogic instance and binds it
 * to the tree. The focus handlers keep the wizard's Next button disabled until the migration has
 * run, and turn it back on when the page is left. A click on migrationButton, or a tick of timer1,
 * disables the wizard buttons and calls DoActivities on the UI thread under a wait cursor, then
 * shows the success indicators. The hasUpgraded flag records that the run has started.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace UpgraderV3
{
    public class Step4 : WelmeVio.Windows.Forms.Wizard.WizardStep
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Displays the collection from UpgradeLogic.MakeActivities, bound in WizardInitialize.
        /// </summary>
        private WelmeVio.BA.Activities.Controls.ActivityTreeControl activityTreeControl1;
        private System.Windows.Forms.Label headingLabel;
        /// <summary>
        /// Maps this static string onto headingLabel.Text when LocalizeControl runs in the
        /// constructor; the other targeted settings work the same way.
        /// </summary>
        [WelmeVio.Globalization.TargetedLocalizedSetting(new string[] { "headingLabel", "Text" })]
        protected static string lsHeadingLabelText = "Perform the migration";
        [WelmeVio.Globalization.TargetedLocalizedSetting(new string[] { "migrationSuccessfulLabel", "Text" })]
        protected static string lsMigrationSuccessfulLabelText = "Migration completed successfully";
        [WelmeVio.Globalization.TargetedLocalizedSetting(new string[] { "migrationButton", "Text" })]
        protected static string lsMigrationButtonText = "Begin migration";
        [WelmeVio.Globalization.TargetedLocalizedSetting(new string[] { "clickNextLabel", "Text" })]
        protected static string lsClickNextLabelText = "Click \'Next\' when the migration is complete.";
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label migrationSuccessfulLabel;
        private System.Windows.Forms.PictureBox migrationSuccessfulPictureBox;
        private WelmeVio.Windows.Forms.Components.CortexButton migrationButton;
        private System.Windows.Forms.Label clickNextLabel;
        [WelmeVio.Globalization.TargetedLocalizedSetting(new string[] { "StepName" })]
        protected static string lsStepName = "Migrate";

        /// <summary>
        /// Set to true before DoActivities is called, so it stays true even if that call throws.
        /// </summary>
        bool hasUpgraded;

        public Step4()
        {
            InitializeComponent();


            // Runs after InitializeComponent because the targeted settings find controls by name,
            // and those controls must already exist.
            WelmeVio.Globalization.LocalizedSettings.LocalizeControl(this, typeof(Step4));
            hasUpgraded = false;
        }

        public override void WizardInitialize()
        {
            WelmeVio.Activities.ActivityCollection activityCollection = UpgradeLogic.Instance.MakeActivities();
            // Pumps pending window messages so the page can repaint between building the
            // collection and binding it.
            Application.DoEvents();
            activityTreeControl1.BindToActivity(activityCollection);
        }


        /// <summary>
        /// Re-enables Next on the way out, so the next page does not inherit the disabled state set
        /// in WizardGotFocus.
        /// </summary>
        public override void WizardLostFocus(WelmeVio.Windows.Forms.Wizard.WizardAction action)
        {
            // The cast requires the page to be hosted in a MigrationWizardForm; any other host
            // makes it throw.
            MigrationWizardForm wizard = (MigrationWizardForm)this.FindForm();
            wizard.wizardControl1.NextButtonEnabled = true;
            base.WizardLostFocus(action);
        }

        /// <summary>
        /// Before the migration, Next is turned off so the user must migrate first; on a later
        /// visit, only the migration button is disabled.
        /// </summary>
        public override void WizardGotFocus(WelmeVio.Windows.Forms.Wizard.WizardAction action)
        {
            if (hasUpgraded)
            {
                migrationButton.Enabled = false;
            }
            else
            {
                MigrationWizardForm wizard = (MigrationWizardForm)this.FindForm();
                wizard.wizardControl1.NextButtonEnabled = false;
            }

            base.WizardGotFocus(action);
        }

        /// <summary>
        /// Builds the checklist HTML and then shows it as a modal dialog.
        /// </summary>
        private void button3_Click(object sender, System.EventArgs e)
        {
            Checklist frm = new Checklist();
            frm.MakeHtml();
            frm.ShowDialog();
        }

        /// <summary>
        /// Runs the same sequence as the button handler, but without the hasUpgraded check, and it
        /// also disables migrationButton afterwards.
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            MigrationWizardForm wiz = (MigrationWizardForm)this.FindForm();
            wiz.wizardControl1.ButtonsEnabled = false;

            // Turned off before the long call, so one enabling of the timer gives only one run.
            timer1.Enabled = false;

            hasUpgraded = true;
            // The wait cursor is set and messages are pumped so the cursor is drawn before
            // DoActivities blocks the message loop.
            this.FindForm().Cursor = Cursors.WaitCursor;
            Application.DoEvents();
            UpgradeLogic.Instance.DoActivities();
            this.FindForm().Cursor = Cursors.Default;

            wiz.wizardControl1.ButtonsEnabled = true;

            migrationSuccessfulLabel.Visible = true;
            migrationButton.Enabled = false;
        }

        /// <summary>
        /// Returns at once after the first run, so repeated clicks do not migrate twice.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (hasUpgraded)
            {
                return;
            }
            

            MigrationWizardForm wiz = (MigrationWizardForm)this.FindForm();
            // Disables all wizard buttons so the user cannot navigate while DoActivities runs.
            wiz.wizardControl1.ButtonsEnabled = false;

            hasUpgraded = true;
            this.FindForm().Cursor = Cursors.WaitCursor;
            Application.DoEvents();
            UpgradeLogic.Instance.DoActivities();
            this.FindForm().Cursor = Cursors.Default;

            wiz.wizardControl1.ButtonsEnabled = true;

            migrationSuccessfulLabel.Visible = true;


            // The success label and icon start out hidden in InitializeComponent and are shown
            // only here.
            migrationSuccessfulPictureBox.Visible = true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container holds timer1, so disposing it also disposes the timer.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Step4));
            this.activityTreeControl1 = new WelmeVio.BA.Activities.Controls.ActivityTreeControl();
            this.headingLabel = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.migrationSuccessfulLabel = new System.Windows.Forms.Label();
            this.migrationSuccessfulPictureBox = new System.Windows.Forms.PictureBox();
            this.migrationButton = new WelmeVio.Windows.Forms.Components.CortexButton();
            this.clickNextLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.migrationSuccessfulPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // activityTreeControl1
            // 
            this.activityTreeControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.activityTreeControl1.AutoScroll = true;
            this.activityTreeControl1.BackColor = System.Drawing.Color.White;
            this.activityTreeControl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.activityTreeControl1.GroupSubActivities = true;
            this.activityTreeControl1.Location = new System.Drawing.Point(15, 45);
            this.activityTreeControl1.Name = "activityTreeControl1";
            this.activityTreeControl1.Size = new System.Drawing.Size(300, 390);
            this.activityTreeControl1.TabIndex = 2;
            // 
            // headingLabel
            // 
            this.headingLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.headingLabel.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.headingLabel.Location = new System.Drawing.Point(15, 8);
            this.headingLabel.Name = "headingLabel";
            this.headingLabel.Size = new System.Drawing.Size(511, 32);
            this.headingLabel.TabIndex = 10;
            this.headingLabel.Text = "Perform the migration";
            this.headingLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // timer1
            // 
            this.timer1.Interval = 300;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // migrationSuccessfulLabel
            // 
            this.migrationSuccessfulLabel.AutoSize = true;
            this.migrationSuccessfulLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.migrationSuccessfulLabel.ForeColor = System.Drawing.Color.ForestGreen;
            this.migrationSuccessfulLabel.Location = new System.Drawing.Point(355, 79);
            this.migrationSuccessfulLabel.Name = "migrationSuccessfulLabel";
            this.migrationSuccessfulLabel.Size = new System.Drawing.Size(163, 13);
            this.migrationSuccessfulLabel.TabIndex = 12;
            this.migrationSuccessfulLabel.Text = "Migration completed successfully";
            this.migrationSuccessfulLabel.Visible = false;
            // 
            // migrationSuccessfulPictureBox
            // 
            this.migrationSuccessfulPictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.migrationSuccessfulPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("migrationSuccessfulPictureBox.Image")));
            this.migrationSuccessfulPictureBox.Location = new System.Drawing.Point(330, 75);
            this.migrationSuccessfulPictureBox.Name = "migrationSuccessfulPictureBox";
            this.migrationSuccessfulPictureBox.Size = new System.Drawing.Size(20, 20);
            this.migrationSuccessfulPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.migrationSuccessfulPictureBox.TabIndex = 13;
            this.migrationSuccessfulPictureBox.TabStop = false;
            this.migrationSuccessfulPictureBox.Visible = false;
            // 
            // migrationButton
            // 
            this.migrationButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.migrationButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.migrationButton.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.migrationButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.migrationButton.Location = new System.Drawing.Point(330, 45);
            this.migrationButton.Name = "migrationButton";
            this.migrationButton.Size = new System.Drawing.Size(102, 24);
            this.migrationButton.TabIndex = 14;
            this.migrationButton.Text = "Begin migration";
            this.migrationButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.migrationButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.migrationButton.UseVisualStyleBackColor = true;
            this.migrationButton.Click += new System.EventHandler(this.button1_Click);
            // 
            // clickNextLabel
            // 
            this.clickNextLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.clickNextLabel.Location = new System.Drawing.Point(330, 405);
            this.clickNextLabel.Name = "clickNextLabel";
            this.clickNextLabel.Size = new System.Drawing.Size(190, 30);
            this.clickNextLabel.TabIndex = 15;
            this.clickNextLabel.Text = "Click \'Next\' when the migration is complete.";
            // 
            // Step4
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.clickNextLabel);
            this.Controls.Add(this.migrationButton);
            this.Controls.Add(this.migrationSuccessfulPictureBox);
            this.Controls.Add(this.migrationSuccessfulLabel);
            this.Controls.Add(this.headingLabel);
            this.Controls.Add(this.activityTreeControl1);
            this.Name = "Step4";
            this.Size = new System.Drawing.Size(528, 450);
            this.StepName = "Migrate";
            ((System.ComponentModel.ISupportInitialize)(this.migrationSuccessfulPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
