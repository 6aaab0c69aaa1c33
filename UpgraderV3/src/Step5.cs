/*
 * The final wizard page builds an HTML migration report, lets the user print it, and can launch
 * the installed program when the wizard finishes. WizardInitialize opens a blank document in
 * webBrowser1 and appends markup piece by piece. The markup comes from localized strings and from
 * four string lists on the shared UpgradeLogic instance, each passed to WriteSection. WriteSection
 * skips an empty list and renders each non-empty one as a captioned table of checkbox rows.
 * QueryMoveNext starts the program's executable only if the base step allows the move and
 * checkBox1 is checked; the box starts checked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace UpgraderV3
{
    public class Step5 : WelmeVio.Windows.Forms.Wizard.WizardStep
    {

        /// <summary>
        /// These localizable strings are not tied to a control; they are formatted into the report
        /// markup in WizardInitialize and WriteSection.
        /// </summary>
        [WelmeVio.Globalization.LocalizedSetting]
        private static string lsBackupAssistMigrationReport = "BackupAssist Migration Report";
        [WelmeVio.Globalization.LocalizedSetting]
        private static string lsBackupAssistSettingsMigration = "BackupAssist settings migration";
        [WelmeVio.Globalization.LocalizedSetting]
        private static string lsImportantNotices = "Important notices:";
        [WelmeVio.Globalization.LocalizedSetting]
        private static string lsTheFollowingPointsMayBeOfInterestToYouInMaximizi = "The following points may be of interest to you in maximizing the benefit of the new version.";
        [WelmeVio.Globalization.LocalizedSetting]
        private static string lsWhatsNewInBackupAssistVersion4 = "What's new in BackupAssist Version 6?";
        [WelmeVio.Globalization.LocalizedSetting]
        private static string lsTheFollowingSettingsNeedToBeMigratedManuallyDueT = "The following settings need to be migrated manually due to differences between the two versions.";
        [WelmeVio.Globalization.LocalizedSetting]
        private static string lsTheFunctionalityFromVersion3IsNoLongerSupportedI = "The functionality from Version 3 is no longer supported in Version 6.";
        [WelmeVio.Globalization.LocalizedSetting]
        private static string lsTheMigrationWasSuccessfulPleaseManuallyCheckEach = "The migration was successful. Please manually check each of these items below.";
        [WelmeVio.Globalization.LocalizedSetting]
        private static string lsReportDate = "Report date";
        /// <summary>
        /// Required designer variable.
        /// </summary>

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Maps this static string onto label1.Text when LocalizeControl runs in the constructor.
        /// </summary>
        [WelmeVio.Globalization.TargetedLocalizedSetting(new string[] { "label1", "Text" })]
        protected static string lsLabel1Text = "Migration complete";
        [WelmeVio.Globalization.TargetedLocalizedSetting(new string[] { "label3", "Text" })]
        protected static string lsLabel3Text = "Please view the checklist below for any additional steps that we recommend for a smooth transition to BackupAssist Version 6. We recommend you print this list for future reference.";
        [WelmeVio.Globalization.TargetedLocalizedSetting(new string[] { "btnPrint", "Text" })]
        protected static string lsBtnPrintText = "Print checklist to default printer";
        [WelmeVio.Globalization.TargetedLocalizedSetting(new string[] { "checkBox1", "Text" })]
        protected static string lsCheckBox1Text = "Run BackupAssist version 6 now";
        [WelmeVio.Globalization.TargetedLocalizedSetting(new string[] { "StepName" })]
        protected static string lsStepName = "Finished";
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.WebBrowser webBrowser1;
        private WelmeVio.Windows.Forms.Components.CortexButton btnPrint;
        private System.Windows.Forms.CheckBox checkBox1;

        public Step5()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // Runs after InitializeComponent so the targeted control names, such as label1 and
            // btnPrint, resolve to existing controls.
            WelmeVio.Globalization.LocalizedSettings.LocalizeControl(this, typeof(Step5));

        }

        /// <summary>
        /// The same singleton Step4 uses, so the lists read in WizardInitialize are the ones on
        /// that shared object.
        /// </summary>
        private UpgradeLogic logic = UpgradeLogic.Instance;

        public override void WizardInitialize()
        {
            // Opens an empty page so the following Document.Write calls have a document to append
            // to, in the order they are made.
            webBrowser1.Navigate("about:blank");
            webBrowser1.Document.Write("<html>");
            webBrowser1.Document.Write(string.Format("<title>{0}</title>", lsBackupAssistMigrationReport));
            webBrowser1.Document.Write("<body style=\"Font-family: Arial, Verdana; font-size: 10pt; background-color: #FFFFCC\">");
            webBrowser1.Document.Write(string.Format("<h1 style=\"font-size: 13pt;\">{0}</h1>", lsBackupAssistSettingsMigration));
            // The report date is taken at the moment the page initializes, in the long date-time
            // format.
            webBrowser1.Document.Write(string.Format("<p>{0}: ", lsReportDate) + WelmeVio.DateTimeEx.Now.ToString(WelmeVio.DateTimeFormats.Formats.LongDateTime));
            webBrowser1.Document.Write(string.Format("<p>{0}", lsTheMigrationWasSuccessfulPleaseManuallyCheckEach));
            webBrowser1.Document.Write("<p>");
            // table start
            webBrowser1.Document.Write("<table width=100% border=0 cellpadding=2 style=\" font-size: 10pt;\">");

            // The three lists are written in this fixed order; WriteSection emits nothing for a
            // list with no items.
            WriteSection(lsImportantNotices, logic.ImportantNotices);


            WriteSection(lsTheFunctionalityFromVersion3IsNoLongerSupportedI, logic.NoLongerSupported);


            WriteSection(lsTheFollowingSettingsNeedToBeMigratedManuallyDueT, logic.ManualMigrationRequired);

            // This heading is written even when BenefitList turns out empty.
            webBrowser1.Document.Write(string.Format("<h1 style=\"font-size: 13pt;\">{0}</h1>", lsWhatsNewInBackupAssistVersion4));


            WriteSection(lsTheFollowingPointsMayBeOfInterestToYouInMaximizi, logic.BenefitList);


            webBrowser1.Document.Write("</body></html>");
        }

        public override void WizardGotFocus(WelmeVio.Windows.Forms.Wizard.WizardAction action)
        {
            base.WizardGotFocus(action);
        }

        /// <summary>
        /// Writes the caption, then one table row per item. The first cell holds a 10x10 pixel
        /// bordered white box that prints as a blank tick box, and the second cell holds the item
        /// text. For example, two items give one caption and two rows, while zero items write
        /// nothing. A null list throws on the Count check.
        /// </summary>
        private void WriteSection(string sectionName, System.Collections.Specialized.StringCollection items)
        {
            if (items.Count > 0)
            {
                webBrowser1.Document.Write("\n\n<p>" + sectionName);
                webBrowser1.Document.Write("<p>");
                // table start
                webBrowser1.Document.Write("<table width=100% border=0 cellpadding=2 style=\" font-size: 10pt;\">");
                foreach (string item in items)
                {
                    webBrowser1.Document.Write("<tr>" + "<td valign=top><div style=\"height: 10px; width: 10px; border: solid black 1px; margin-top: 2px; background-color: white;\">&nbsp;&nbsp;&nbsp;&nbsp;</div>" + "<td valign=top>" + item + "</tr>");
                }
                // table end
                webBrowser1.Document.Write("</table>");
            }
        }

        /// <summary>
        /// The base check runs first, so a veto there stops both the launch and the move.
        /// </summary>
        public override bool QueryMoveNext()
        {

            if (!base.QueryMoveNext())
                return false;

            if (checkBox1.Checked)
            {
                // Combines the configured installation path with the executable name; if
                // Process.Start fails, its exception propagates out of QueryMoveNext.
                System.Diagnostics.Process.Start(System.IO.Path.Combine(WelmeVio.Preferences.BasicPreferences.GetInstance().InstallationPath, "BackupAssist.exe"));
            }

            return true;
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            // Prints the document as rendered by the Write calls above.
            webBrowser1.Print();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container when one was created.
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
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.btnPrint = new WelmeVio.Windows.Forms.Components.CortexButton();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(15, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(500, 32);
            this.label1.TabIndex = 11;
            this.label1.Text = "Migration complete";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.Location = new System.Drawing.Point(15, 45);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(345, 44);
            this.label3.TabIndex = 13;
            this.label3.Text = "Please view the checklist below for any additional steps that we recommend for a" +
                " smooth transition to BackupAssist Version 6. We recommend you print this list " +
                "for future reference.";
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.webBrowser1);
            this.panel1.Location = new System.Drawing.Point(15, 95);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(504, 320);
            this.panel1.TabIndex = 15;
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.Location = new System.Drawing.Point(0, 0);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new System.Drawing.Size(502, 318);
            this.webBrowser1.TabIndex = 15;
            // 
            // btnPrint
            // 
            this.btnPrint.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnPrint.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnPrint.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.btnPrint.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnPrint.Location = new System.Drawing.Point(365, 45);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(156, 41);
            this.btnPrint.TabIndex = 16;
            this.btnPrint.Text = "Print checklist to default printer";
            this.btnPrint.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnPrint.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Checked = true;
            this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBox1.Location = new System.Drawing.Point(335, 425);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(180, 17);
            this.checkBox1.TabIndex = 17;
            this.checkBox1.Text = "Run BackupAssist version 6 now";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // Step5
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.btnPrint);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Name = "Step5";
            this.Size = new System.Drawing.Size(528, 450);
            this.StepName = "Finished";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
