/*
 * Holds six display switches for a picker, fixed at construction and read-only after that.
 */
namespace WelmeVio.BA.IO.DirectoryPicker
{
	/// <summary>
	/// How a picker shows the file system.
	/// </summary>
	public class DirectoryPickerDisplayProperties
	{
		public readonly bool ShowFiles;
		public readonly bool ShowCheckBoxes;
		public readonly bool ShowDrives;
		public readonly bool ShowHiddenItems;
		public readonly bool ExpandRoots;
		public readonly bool ReadOnly;

		/// <summary>
		/// The arguments fill the fields in the same order, so to show the picker differently you
		/// build a new instance.
		/// </summary>
		public DirectoryPickerDisplayProperties(bool showFiles, bool showCheckBoxes, bool showDrives, bool showHiddenItems, bool expandRoots, bool readOnly)
		{
			ShowFiles = showFiles;
			ShowCheckBoxes = showCheckBoxes;
			ShowDrives = showDrives;
			ShowHiddenItems = showHiddenItems;
			ExpandRoots = expandRoots;
			ReadOnly = readOnly;
		}
	}
}
