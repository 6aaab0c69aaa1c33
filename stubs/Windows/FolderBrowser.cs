// Stand-in for the shell's folder browser (SHBrowseForFolder): the Windows Forms folder dialog,
// which picks folders only and has no tick boxes.
using System;
using System.Windows.Forms;
using WelmeVio.IO;

namespace WelmeVio.Windows.Forms
{
	[Flags]
	public enum FolderBrowserFlags
	{
		BrowseIncludeFiles = 1,
		ShowCheckboxes = 2
	}

	public class FolderBrowser
	{
		private readonly string message;
		private string path;

		public FolderBrowser(SpecialFolderType startFolder, string message, FolderBrowserFlags flags)
		{
			this.message = message;
		}

		public string Path { get { return path; } }

		public bool Show(IWin32Window owner)
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				dialog.Description = message;
				if (dialog.ShowDialog(owner) != DialogResult.OK)
					return false;
				path = dialog.SelectedPath;
				return true;
			}
		}
	}
}
