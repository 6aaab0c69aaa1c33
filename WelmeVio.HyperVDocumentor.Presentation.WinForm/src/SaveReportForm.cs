/*
 * A dialog that asks for a folder, either typed or picked with Browse; the caller reads
 * ExportLocation once ShowDialog returns OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelmeVio.HyperVDocumentor.Presentation.WinForm
{
    /// <summary>
    /// Asks for the folder to save a report in.
    /// </summary>
    public class SaveReportForm : Form
    {
        /// <summary>
        /// Its text is what ExportLocation returns, empty until typed or picked.
        /// </summary>
        private TextBox locationTextBox = new TextBox();

        public SaveReportForm()
        {
            Label label = new Label { Text = "Save the report in the folder:", Location = new Point(12, 12), AutoSize = true };
            this.locationTextBox.Location = new Point(12, 34);
            this.locationTextBox.Width = 330;
            Button browse = new Button { Text = "Browse...", Location = new Point(350, 32) };
            browse.Click += new EventHandler(this.browse_Click);
            // OK and Cancel close the dialog by setting its DialogResult; as Accept and Cancel
            // buttons, Enter and Escape press them.
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(269, 70) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(350, 70) };
            this.Controls.AddRange(new Control[] { label, this.locationTextBox, browse, ok, cancel });
            this.AcceptButton = ok;
            this.CancelButton = cancel;
            this.ClientSize = new Size(437, 105);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Text = "Save report";
        }

        public string ExportLocation
        {
            // The text is returned unchecked, so it may be empty or not name an existing folder.
            get { return this.locationTextBox.Text; }
        }

        private void browse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                // Only OK in the folder browser replaces the text; cancelling keeps what was
                // there.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    this.locationTextBox.Text = dialog.SelectedPath;
            }
        }
    }
}
