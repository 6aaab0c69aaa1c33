using System.Windows.Forms;

namespace WelmeVio.Windows.Forms.Components
{
	/// <summary>
	/// A panel that stacks its settings controls one under another.
	/// </summary>
	public class FlowSettingContainer : FlowLayoutPanel
	{
		public FlowSettingContainer()
		{
			FlowDirection = FlowDirection.TopDown;
			WrapContents = false;
			AutoScroll = true;
		}

		public void Add(params Control[] controls)
		{
			Controls.AddRange(controls);
		}
	}
}
