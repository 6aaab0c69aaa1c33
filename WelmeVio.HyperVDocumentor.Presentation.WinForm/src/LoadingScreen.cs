/*
 * A small fixed dialog that shows one centred message, which SetWaitDisplayText replaces; it has
 * no control box and no taskbar button.
 */
using System.Drawing;
using System.Windows.Forms;

namespace WelmeVio.HyperVDocumentor.Presentation.WinForm
{
    /// <summary>
    /// A window that asks the user to wait.
    /// </summary>
    public class LoadingScreen : Form
    {
        private Label waitLabel = new Label();

        public LoadingScreen()
        {
            // Filling the client area lets MiddleCenter put the text in the middle of the 320 by
            // 80 window.
            this.waitLabel.Dock = DockStyle.Fill;
            this.waitLabel.TextAlign = ContentAlignment.MiddleCenter;
            this.Controls.Add(this.waitLabel);
            this.ClientSize = new Size(320, 80);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.Text = "Hyper-V Config Reporter";
        }

        public void SetWaitDisplayText(string text)
        {
            this.waitLabel.Text = text;
        }
    }
}
