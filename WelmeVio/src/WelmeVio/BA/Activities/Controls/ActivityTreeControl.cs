using System.Windows.Forms;

namespace WelmeVio.BA.Activities.Controls
{
	/// <summary>
	/// The activities of a collection with their status, as the activity monitor shows them.
	/// </summary>
	public class ActivityTreeControl : ActivityMonitor
	{
		public ActivityTreeControl()
		{
			list.Dock = DockStyle.Fill;
			list.BringToFront();
			list.Columns[0].Width = 220;
			list.Columns[1].Width = 90;
		}
	}
}
