using System;
using System.Windows.Forms;

namespace UpgraderV3
{
    /// <summary>
    /// A dialog that shows the migration report of the Finished step.
    /// </summary>
    public class Checklist : Form
    {
        private Step5 report = new Step5();

        public Checklist()
        {
            this.ClientSize = report.Size;
            this.report.Dock = DockStyle.Fill;
            this.Controls.Add(report);
            this.Text = "Checklist";
        }

        public void MakeHtml()
        {
            report.WizardInitialize();
        }
    }
}
