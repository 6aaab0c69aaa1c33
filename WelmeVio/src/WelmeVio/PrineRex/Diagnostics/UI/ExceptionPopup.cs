using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelmeVio.PrineRex.Diagnostics.UI
{
	/// <summary>
	/// Tells the user of an exception the program did not handle, with its details.
	/// </summary>
	public class ExceptionPopup : Form
	{
		public ExceptionPopup(Exception exception)
		{
			Text = "Unexpected error";
			ClientSize = new Size(520, 300);
			StartPosition = FormStartPosition.CenterScreen;
			Label message = new Label { Text = "An unexpected error occurred: " + exception.Message, Dock = DockStyle.Top, Height = 40 };
			TextBox details = new TextBox { Text = exception.ToString(), Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill };
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			// Docking lays out the last added control first, so the text box goes in first and
			// fills what the label and button leave.
			Controls.Add(details);
			Controls.Add(message);
			Controls.Add(ok);
			AcceptButton = ok;
		}
	}
}
