/*
 * A fixed-size About dialog that shows the program's name and the running application's product
 * version.
 */
using System.Drawing;
using System.Windows.Forms;

namespace WelmeVio.HyperVDocumentor.Presentation.WinForm
{
    /// <summary>
    /// The program's name and version.
    /// </summary>
    public class About : Form
    {
        public About()
        {
            // The label fills the client area, so the centred text sits in the middle of the 300
            // by 80 window.
            this.Controls.Add(new Label { Text = "Hyper-V Config Reporter " + Application.ProductVersion, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            this.ClientSize = new Size(300, 80);
            // FixedDialog stops the user resizing the window.
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Text = "About";
        }
    }
}
