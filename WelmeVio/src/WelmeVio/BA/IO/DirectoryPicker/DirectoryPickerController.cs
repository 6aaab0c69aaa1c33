using WelmeVio.BA.BackupSelections;
using WelmeVio.Traverser;

namespace WelmeVio.BA.IO.DirectoryPicker
{
	/// <summary>
	/// What a directory picker shows (the roots of a traverser) and what is ticked in it.
	/// </summary>
	public class DirectoryPickerController
	{
		private readonly RootFilesystemTraverser traverser;
		private SystemSelections selections = new SystemSelections();

		private DirectoryPickerController(RootFilesystemTraverser traverser)
		{
			this.traverser = traverser;
		}

		public static DirectoryPickerController ForFilesystem(RootFilesystemTraverser traverser)
		{
			return new DirectoryPickerController(traverser);
		}

		public RootFilesystemTraverser Traverser { get { return traverser; } }

		/// <summary>
		/// The selections the picker fills; Selections reads back the same object.
		/// </summary>
		public SystemSelections SystemSelections { set { selections = value; } }

		public SystemSelections Selections { get { return selections; } }
	}
}
