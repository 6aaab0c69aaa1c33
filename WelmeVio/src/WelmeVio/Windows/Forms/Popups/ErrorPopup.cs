using System.Windows.Forms;

namespace WelmeVio.Windows.Forms.Popups
{
	/// <summary>
	/// Tells the user of an error.
	/// </summary>
	public static class ErrorPopup
	{
		public static void Show(string caption, string text)
		{
			MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
