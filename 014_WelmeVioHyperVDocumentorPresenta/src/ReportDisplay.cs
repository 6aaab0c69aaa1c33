using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace WelmeVio.HyperVDocumentor.Presentation.WinForm
{
    /// <summary>
    /// Shows a report file, as its HTML text.
    /// </summary>
    public class ReportDisplay : Form
    {
        private TextBox reportText = new TextBox();

        public ReportDisplay(Point location)
        {
            this.reportText.Dock = DockStyle.Fill;
            this.reportText.Multiline = true;
            this.reportText.ReadOnly = true;
            this.reportText.ScrollBars = ScrollBars.Both;
            this.Controls.Add(this.reportText);
            this.ClientSize = new Size(640, 480);
            this.StartPosition = FormStartPosition.Manual;
            this.Location = location;
        }

        public void SetReportHtml(string htmlFilePath)
        {
            this.Text = htmlFilePath;
            this.reportText.Text = File.ReadAllText(htmlFilePath);
        }
    }
}
