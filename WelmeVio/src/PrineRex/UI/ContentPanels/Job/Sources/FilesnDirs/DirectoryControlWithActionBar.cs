/*
 * A user control with a directory picker filling it under a tool strip labelled "Locations:";
 * Populate fills the picker from the controller's traverser roots and Selections reads the
 * controller's selections, so both need the constructor that takes a controller.
 */
using System.Windows.Forms;
using WelmeVio.BA.BackupSelections;
using WelmeVio.BA.IO.DirectoryPicker;

namespace PrineRex.UI.ContentPanels.Job.Sources.FilesnDirs
{
	/// <summary>
	/// A directory picker under a tool bar, over the roots of a picker controller.
	/// </summary>
	public class DirectoryControlWithActionBar : UserControl
	{
		protected ToolStrip toolStrip1;
		protected DirectoryPicker directoryPicker1;
		private DirectoryPickerController controller;

		public DirectoryControlWithActionBar()
		{
			directoryPicker1 = new DirectoryPicker();
			directoryPicker1.Dock = DockStyle.Fill;
			toolStrip1 = new ToolStrip();
			toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
			toolStrip1.Items.Add(new ToolStripLabel("Locations:"));
			// The picker is added before the tool strip so that, with the strip docked on top by
			// default, docking lays out the strip first and Fill takes only the rest.
			Controls.Add(directoryPicker1);
			Controls.Add(toolStrip1);
		}

		public DirectoryControlWithActionBar(DirectoryPickerController controller, DirectoryPickerDisplayProperties properties)
			: this()
		{
			this.controller = controller;
		}

		public bool ScrollLocked { get; set; }

		public bool ShowKeyButton { get; set; }

		public bool ShowCheckSelectionsButton { get; set; }

		public bool ShowAddNetworkLocationButton { get; set; }

		/// <summary>
		/// The picker's ticks go into the selections given.
		/// </summary>
		public void SetUp(FileSelections fileSelections, string key)
		{
			directoryPicker1.SetUp(fileSelections);
		}

		public void Populate(DirectoryPickerDisplayProperties properties)
		{
			directoryPicker1.Populate(controller.Traverser.Roots, properties);
		}

		public SystemSelections Selections { get { return controller.Selections; } }
	}
}
