/*
 * Keeps ticked paths in the order they were ticked, each path at most once.
 */
using System.Collections.Generic;

namespace WelmeVio.BA.BackupSelections
{
	/// <summary>
	/// The ticked files and folders.
	/// </summary>
	public class FileSelections
	{
		private readonly List<FileSelection> selections = new List<FileSelection>();

		public bool HasActiveSelections { get { return selections.Count > 0; } }

		public IEnumerable<FileSelection> Selections { get { return selections; } }

		public void Select(string path)
		{
			// Paths are compared exactly, so a path differing only in case or slashes counts as a
			// new selection.
			if (!selections.Exists(s => s.Path == path))
				selections.Add(new FileSelection(path));
		}

		public void Clear()
		{
			selections.Clear();
		}
	}
}
