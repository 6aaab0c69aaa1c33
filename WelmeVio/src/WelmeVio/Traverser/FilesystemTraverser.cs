/*
 * Lists one folder's subfolder names and its files with their sizes, read from path.FullPath. Both
 * listings check that the folder exists and are lazy: the folder is read only when enumerated, and
 * again on every enumeration.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace WelmeVio.Traverser
{
	/// <summary>
	/// Reads one folder; a folder that does not exist has no entries.
	/// </summary>
	public class FilesystemTraverser
	{
		private readonly Path path;

		public FilesystemTraverser(Path path)
		{
			this.path = path;
		}

		public bool DirectoryExists()
		{
			return Directory.Exists(path.FullPath);
		}

		public IEnumerable<Path.Component> GetDirectories()
		{
			if (!DirectoryExists())
				yield break;
			// GetDirectories returns full paths; GetFileName keeps just the last name for the
			// Component.
			foreach (string folder in Directory.GetDirectories(path.FullPath))
				yield return new Path.Component(System.IO.Path.GetFileName(folder));
		}

		public Traverser.IFileDictionary GetFiles()
		{
			return new FileDictionary(path);
		}

		private class FileDictionary : Traverser.IFileDictionary
		{
			private readonly Path path;

			public FileDictionary(Path path)
			{
				this.path = path;
			}

			public IEnumerator<KeyValuePair<Path.Component, FileInfo>> GetEnumerator()
			{
				if (!Directory.Exists(path.FullPath))
					yield break;
				// Each size comes from a new System.IO.FileInfo, which is one disk query per file.
				foreach (string file in Directory.GetFiles(path.FullPath))
					yield return new KeyValuePair<Path.Component, FileInfo>(new Path.Component(System.IO.Path.GetFileName(file)), new FileInfo((ulong)new System.IO.FileInfo(file).Length));
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
		}
	}
}
