/*
 * A window opened at a given point that shows the text of an HTML file in a browser, with the file
 * path as its title.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace WelmeVio.HyperVDocumentor.Presentation.WinForm
{
    /// <summary>
    /// Shows a report file in a browser.
    /// </summary>
    public class ReportDisplay : Form
    {
        private WebBrowser reportBrowser = new WebBrowser();

        public ReportDisplay(Point location)
        {
            this.reportBrowser.Dock = DockStyle.Fill;
            this.Controls.Add(this.reportBrowser);
            this.ClientSize = new Size(640, 480);
            // Manual start position is what makes the location passed to the constructor take
            // effect.
            this.StartPosition = FormStartPosition.Manual;
            this.Location = location;
        }

        public void SetReportHtml(string htmlFilePath)
        {
            this.Text = htmlFilePath;
            // The file's text is written into a blank page's document instead of navigating to the
            // path.
            this.reportBrowser.Navigate("about:blank");
            this.reportBrowser.Document.Write(File.ReadAllText(htmlFilePath));
        }
    }
}
