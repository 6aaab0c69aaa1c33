using System.Drawing;
using System.Windows.Forms;
using WelmeVio.BA.Licensing;

namespace BackupAssist.UI.ContentPanels.GlobalSettings.Activation
{
	/// <summary>
	/// Offers to activate a product key when the licences do not allow what the user asked for.
	/// </summary>
	public class DeactivationForm : Form
	{
		private TextBox keyTextBox = new TextBox();

		private DeactivationForm(BACapabilities capability)
		{
			Label label = new Label { Text = "BackupAssist is not licensed for " + capability + ". Enter a product key to activate it.", Location = new Point(12, 12), Size = new Size(380, 30) };
			keyTextBox.Location = new Point(12, 48);
			keyTextBox.Width = 380;
			Button activate = new Button { Text = "Activate", DialogResult = DialogResult.OK, Location = new Point(236, 82) };
			Button close = new Button { Text = "Close", DialogResult = DialogResult.Cancel, Location = new Point(317, 82) };
			Controls.AddRange(new Control[] { label, keyTextBox, activate, close });
			AcceptButton = activate;
			CancelButton = close;
			ClientSize = new Size(404, 117);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Text = "Product activation";
		}

		/// <summary>
		/// True when a usable licence grants the capability. Else the user may enter a key, which is
		/// activated; true only when a licence then grants it.
		/// </summary>
		public static bool EnsureLicensedWithUI(BACapabilities capability, IWin32Window owner)
		{
			if (BALicenseManager.GetInstance().HasCapability(capability))
				return true;
			using (DeactivationForm form = new DeactivationForm(capability))
			{
				if (form.ShowDialog(owner) != DialogResult.OK)
					return false;
				ActivationKeyFormController controller = new ActivationKeyFormController();
				controller.SetKeysToActivate(new string[] { form.keyTextBox.Text.Trim() });
				controller.AutomaticActivateWithUI(owner, true);
			}
			return BALicenseManager.GetInstance().HasCapability(capability);
		}
	}
}
