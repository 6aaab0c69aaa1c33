using System.Windows.Forms;

namespace WelmeVio.Windows.Forms.Components
{
	/// <summary>
	/// The product's button.
	/// </summary>
	public class CortexButton : Button
	{
	}
}
