/*
 * Builds a fixed-size dialog that lists each registered machine with a tick for whether it is
 * shown, plus one tick for the lock-down. Each tick is written at once to the shared settings
 * objects. OK and Cancel only set the dialog's result, and nothing here undoes or saves a change.
 */
using System.Drawing;
using System.Windows.Forms;

namespace WelmeVio.BA.EBS
{
	/// <summary>
	/// Shows or hides each registered machine, and sets the lock-down of further registrations; the
	/// choices are made on the add-in's settings themselves.
	/// </summary>
	public class EditConfigurationForm : Form
	{
		private readonly CheckedListBox instances = new CheckedListBox { Location = new Point(12, 30), Size = new Size(376, 120), CheckOnClick = true };
		private readonly CheckBox lockDown = new CheckBox { Text = "Accept registrations from white-listed addresses only", Location = new Point(12, 160), AutoSize = true };

		public EditConfigurationForm()
		{
			Text = "Add-in configuration";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(400, 230);
			// Items are added in the list's own order, so an item's index equals its instance's
			// position in RegisteredInstances, which the ItemCheck handler depends on.
			foreach (EBSServerInstance instance in BackupAssistEBSAddInServer.Instance.RegisteredInstances)
				instances.Items.Add(instance.ComputerName + " (" + instance.Description + ")", instance.IsEnabled);
			// Hooked after the items are filled, so filling does not write back. ItemCheck is
			// raised before the box changes, which is why it reads NewValue.
			instances.ItemCheck += (sender, e) => BackupAssistEBSAddInServer.Instance.RegisteredInstances[e.Index].IsEnabled = e.NewValue == CheckState.Checked;
			// Set before the handler is attached, so loading the current value does not write it
			// straight back.
			lockDown.Checked = EBSRemotingAuthorizer.Instance.RestrictToWhiteListedAddresses;
			lockDown.CheckedChanged += delegate { EBSRemotingAuthorizer.Instance.RestrictToWhiteListedAddresses = lockDown.Checked; };
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(232, 195) };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(313, 195) };
			AcceptButton = ok;
			CancelButton = cancel;
			Controls.AddRange(new Control[] { new Label { Text = "Registered BackupAssist installations shown:", Location = new Point(12, 10), AutoSize = true }, instances, lockDown, ok, cancel });
		}
	}
}
