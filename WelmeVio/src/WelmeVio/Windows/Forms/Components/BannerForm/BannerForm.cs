/*
 * The constructor lays out a white banner docked to the top, holding the title and description
 * labels, and a right-to-left button strip docked to the bottom. Each property passes straight
 * through to one of these controls. ButtonsVisible and ButtonsEnabled act on the whole strip and
 * so affect all three buttons at once, while the per-button properties act on one button.
 */
using System.Drawing;
using System.Windows.Forms;

namespace WelmeVio.Windows.Forms.Components.BannerForm
{
	/// <summary>
	/// A window with a banner (title and description) across its top 60 pixels, and OK, Cancel and
	/// a custom button at its foot.
	/// </summary>
	public class BannerForm : Form
	{
		private readonly Label title = new Label();
		private readonly Label description = new Label();
		private readonly FlowLayoutPanel buttons = new FlowLayoutPanel();
		private readonly Button okButton = new Button();
		private readonly Button cancelButton = new Button();
		private readonly Button customButton = new Button();

		public BannerForm()
		{
			Panel banner = new Panel();
			banner.BackColor = Color.White;
			banner.Dock = DockStyle.Top;
			banner.Height = 60;
			title.Font = new Font(Font.FontFamily, 12, FontStyle.Bold);
			title.SetBounds(12, 8, 600, 22);
			description.SetBounds(24, 34, 600, 18);
			banner.Controls.Add(title);
			banner.Controls.Add(description);

			okButton.Text = "OK";
			// The DialogResult closes the form with that result when it is shown modally.
			okButton.DialogResult = DialogResult.OK;
			cancelButton.Text = "Cancel";
			cancelButton.DialogResult = DialogResult.Cancel;
			// Nothing in this class shows this button or gives it text.
			customButton.Visible = false;
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.Dock = DockStyle.Bottom;
			buttons.Height = 36;
			// RightToLeft places the first control at the right edge: Cancel is rightmost, OK sits
			// to its left, and the custom button is leftmost.
			buttons.Controls.AddRange(new Control[] { cancelButton, okButton, customButton });
			Controls.Add(buttons);
			Controls.Add(banner);
		}

		public string Title
		{
			get { return title.Text; }
			set { title.Text = value; }
		}

		public string Description
		{
			get { return description.Text; }
			set { description.Text = value; }
		}

		public bool ButtonsVisible
		{
			get { return buttons.Visible; }
			set { buttons.Visible = value; }
		}

		public bool ButtonsEnabled
		{
			get { return buttons.Enabled; }
			set { buttons.Enabled = value; }
		}

		public bool OKButtonEnabled
		{
			get { return okButton.Enabled; }
			set { okButton.Enabled = value; }
		}

		public bool CancelButtonEnabled
		{
			get { return cancelButton.Enabled; }
			set { cancelButton.Enabled = value; }
		}

		public bool CustomButtonEnabled
		{
			get { return customButton.Enabled; }
			set { customButton.Enabled = value; }
		}
	}
}
