using System.IO;
using BackupAssist.Script;
using WelmeVio.BA.BackupSelections;
using TraverserPath = WelmeVio.Traverser.Path;

namespace WelmeVio.BA.BackupEngines.FileCopy
{
	/// <summary>
	/// The engine that copies selected files and folders to a target folder.
	/// </summary>
	public class FileCopyEngine
	{
		/// <summary>
		/// What a job of the engine copies, and where.
		/// </summary>
		public class Instructions
		{
			public readonly string JobName;
			protected bool singleInstanceStore;
			protected TraverserPath targetPath;
			protected bool useFullPath;
			protected bool copyParentIfSingleFolderIsSelected;

			public Instructions(string jobName)
			{
				JobName = jobName;
			}

			public RuntimeInstance RuntimeInstance { get; set; }

			public FileSelections FileSelections { get; set; }

			/// <summary>
			/// Where a selected item goes: with full paths, under the target as its whole path;
			/// else in the target under its own name, but for a single selected folder whose
			/// contents go straight into the target unless its parent is to be copied too.
			/// </summary>
			public string TargetOf(string selection)
			{
				string local = WelmeVio.IO.Drive.ToLocal(selection).TrimEnd('/');
				string target = targetPath.FullPath;
				if (useFullPath)
					return Path.Combine(target, local.Replace(":", "").TrimStart('/'));
				int count = 0;
				foreach (FileSelection s in FileSelections.Selections)
					count++;
				if (count == 1 && Directory.Exists(local) && !copyParentIfSingleFolderIsSelected)
					return target;
				return Path.Combine(target, Path.GetFileName(local));
			}
		}
	}
}
