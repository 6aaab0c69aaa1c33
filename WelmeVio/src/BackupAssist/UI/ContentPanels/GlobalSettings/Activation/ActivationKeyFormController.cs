using System.Collections.Generic;
using System.Windows.Forms;
using WelmeVio.Licensing;

namespace BackupAssist.UI.ContentPanels.GlobalSettings.Activation
{
	/// <summary>
	/// Activates product keys with the activation server.
	/// </summary>
	public class ActivationKeyFormController
	{
		private string[] keys = new string[0];

		public void SetKeysToActivate(string[] productKeys)
		{
			keys = productKeys;
		}

		/// <summary>
		/// True when every key was activated; with showUI, the keys that were not are shown.
		/// </summary>
		public bool AutomaticActivateWithUI(IWin32Window owner, bool showUI)
		{
			List<string> refused = new List<string>();
			foreach (string key in keys)
				if (!ActivationServer.Activate(key))
					refused.Add(key);
			if (refused.Count > 0 && showUI)
				MessageBox.Show(owner, "These product keys could not be activated: " + string.Join(", ", refused.ToArray()), "Product activation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return refused.Count == 0;
		}
	}
}
