/*
 * Builds a fixed-size dialog in code, fills it from the initial LogonUPD, and reads the choice
 * back through Logon. When the integrated box is checked, Logon returns a current-user logon and
 * ignores the text boxes. Otherwise it builds a logon from all three boxes, and the domain is
 * included even while hidden. The check box gets no text here, so callers set CheckBoxText;
 * IsDomainVisible shows or hides the domain pair.
 */
using System.Drawing;
using System.Windows.Forms;
using WelmeVio.UserId;

namespace WelmeVio.Windows.Forms
{
	/// <summary>
	/// Asks for the logon to a target: the current user's (integrated), or a user name, password
	/// and, when shown, domain.
	/// </summary>
	public class AuthenticationForm : Form
	{
		private readonly CheckBox integratedCheckBox = new CheckBox();
		private readonly TextBox userTextBox = new TextBox();
		private readonly TextBox passwordTextBox = new TextBox { UseSystemPasswordChar = true };
		private readonly TextBox domainTextBox = new TextBox();
		private readonly Label domainLabel = new Label { Text = "Domain:" };

		public AuthenticationForm(string product, string target, string title, string help, LogonUPD initial)
		{
			Text = product + " - " + title;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(400, 230);
			Label helpLabel = new Label { Text = (target == "" ? "" : target + "\n") + help, Location = new Point(12, 12), Size = new Size(376, 44) };
			integratedCheckBox.Location = new Point(12, 60);
			integratedCheckBox.AutoSize = true;
			integratedCheckBox.Checked = initial.UseCurrentUser;
			// Runs on each change of Checked, disabling the three boxes while the current-user
			// logon is chosen.
			integratedCheckBox.CheckedChanged += delegate { userTextBox.Enabled = passwordTextBox.Enabled = domainTextBox.Enabled = !integratedCheckBox.Checked; };
			userTextBox.Text = initial.User;
			passwordTextBox.Text = initial.Password;
			domainTextBox.Text = initial.Domain;
			AddField("User name:", userTextBox, 90, null);
			AddField("Password:", passwordTextBox, 120, null);
			// The form's own domainLabel is passed in so that IsDomainVisible can hide it along
			// with the box.
			AddField(null, domainTextBox, 150, domainLabel);
			// With DialogResult set on the buttons, a click closes the modal dialog with that
			// result and needs no handler; AcceptButton and CancelButton tie them to Enter and
			// Esc.
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(232, 192) };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(313, 192) };
			AcceptButton = ok;
			CancelButton = cancel;
			Controls.AddRange(new Control[] { helpLabel, integratedCheckBox, ok, cancel });
		}

		private void AddField(string text, TextBox box, int top, Label label)
		{
			// A given label keeps its own text, and text is used only when a new label is made.
			label = label ?? new Label { Text = text };
			label.Location = new Point(12, top + 3);
			label.Size = new Size(90, 20);
			box.Location = new Point(110, top);
			box.Size = new Size(278, 20);
			Controls.Add(label);
			Controls.Add(box);
		}

		public string CheckBoxText { set { integratedCheckBox.Text = value; } }

		public bool IsDomainVisible { set { domainTextBox.Visible = domainLabel.Visible = value; } }

		public LogonUPD Logon
		{
			get { return integratedCheckBox.Checked ? new LogonUPD(true) : new LogonUPD(userTextBox.Text, passwordTextBox.Text, domainTextBox.Text); }
		}
	}
}
