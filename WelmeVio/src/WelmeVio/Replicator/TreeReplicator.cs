using System;
using System.Collections.Generic;
using System.IO;
using WelmeVio.Functional;
using WelmeVio.VSSInterop;
using TraverserPath = WelmeVio.Traverser.Path;

namespace WelmeVio.Replicator
{
	/// <summary>
	/// Brings a destination tree in line with a source tree, as the options say. Every failure is
	/// reported through ErrorEntryText, and Replicate goes on with the next entry.
	/// </summary>
	public class TreeReplicator
	{
		public event Action<string> LogEntryText;
		public event Action<string> ErrorEntryText;

		private Options options;
		private TraverserPath sourceRoot;
		private string source;
		private string destination;
		private string linkDestination;
		private List<string> selections;

		public TreeReplicator(Options options, TraverserPath sourceRoot, TraverserPath destinationRoot, Maybe<TraverserPath> linkDestRoot)
		{
			this.options = options;
			this.sourceRoot = sourceRoot;
			destination = Path.GetFullPath(destinationRoot.FullPath);
			foreach (TraverserPath linkDest in linkDestRoot)
				linkDestination = Path.GetFullPath(linkDest.FullPath);
		}

		public void Replicate()
		{
			try
			{
				source = Path.GetFullPath(sourceRoot.FullPath);
				if (!options.BackupSelectionFile.IsEmpty)
					selections = ReadSelections(options.BackupSelectionFile.FullPath);
				if (!Directory.Exists(source))
					throw new DirectoryNotFoundException("The source " + source + " does not exist");
				if (options.DeleteFiles && Directory.Exists(destination))
					DeleteExtra("");
				if (!options.UseVSS)
				{
					ReplicateDirectory("");
					return;
				}
				using (CopyManager copyManager = CopyManager.Create(options, new List<TraverserPath> { sourceRoot }))
				{
					source = Path.GetFullPath(copyManager.Translate(sourceRoot).FullPath);
					Log("Copying from the shadow copy " + source);
					foreach (WriterMetadata writer in copyManager.EnabledWriters)
						Log("Writer enabled: " + writer.WriterName);
					ReplicateDirectory("");
				}
			}
			catch (Exception ex)
			{
				Error(ex.Message);
			}
		}

		/// <summary>
		/// The .bks file selects a path a line, absolute (a Windows path read through the drive map)
		/// or under the source root.
		/// </summary>
		private List<string> ReadSelections(string file)
		{
			List<string> paths = new List<string>();
			foreach (string line in File.ReadAllLines(file))
				if (line.Trim().Length > 0)
					paths.Add(Path.GetFullPath(Path.Combine(source, new TraverserPath(line.Trim()).FullPath)).TrimEnd(Path.DirectorySeparatorChar));
			return paths;
		}

		private bool Selected(string path)
		{
			if (selections == null)
				return true;
			foreach (string selection in selections)
				if (path == selection || path.StartsWith(selection + Path.DirectorySeparatorChar))
					return true;
			return false;
		}

		/// <summary>
		/// A folder is walked when it is selected or holds a selection.
		/// </summary>
		private bool Leads(string folder)
		{
			if (Selected(folder))
				return true;
			foreach (string selection in selections)
				if (selection.StartsWith(folder + Path.DirectorySeparatorChar))
					return true;
			return false;
		}

		private void ReplicateDirectory(string relative)
		{
			string from = Path.Combine(source, relative);
			string to = Path.Combine(destination, relative);
			try
			{
				if (Selected(from) && !Directory.Exists(to))
					Act("Create directory " + to, delegate { Replace(to); Directory.CreateDirectory(to); });
			}
			catch (Exception ex)
			{
				Error("Cannot create " + to + ": " + ex.Message);
				return;
			}
			string[] files, folders;
			try
			{
				files = Directory.GetFiles(from);
				folders = Directory.GetDirectories(from);
			}
			catch (Exception ex)
			{
				Error("Cannot read " + from + ": " + ex.Message);
				return;
			}
			Array.Sort(files, StringComparer.Ordinal);
			Array.Sort(folders, StringComparer.Ordinal);
			foreach (string file in files)
			{
				if (!Selected(file))
					continue;
				try
				{
					ReplicateFile(Path.Combine(relative, Path.GetFileName(file)));
				}
				catch (Exception ex)
				{
					Error("Cannot replicate " + file + ": " + ex.Message);
				}
			}
			foreach (string folder in folders)
				if (Leads(folder))
					ReplicateDirectory(Path.Combine(relative, Path.GetFileName(folder)));
		}

		private void ReplicateFile(string relative)
		{
			string from = Path.Combine(source, relative);
			string to = Path.Combine(destination, relative);
			if (options.UseArchiveBit && !ArchiveBit.IsSet(from))
				return;
			if (!options.AlwaysCopy && Identical(from, to))
				return;

			string linkFrom = linkDestination == null ? null : Path.Combine(linkDestination, relative);
			if (linkFrom != null && Identical(from, linkFrom))
				Act("Link " + linkFrom + " to " + to, delegate { Replace(to); HardLink.Create(linkFrom, to); });
			else if (options.HardLink)
				Act("Link " + from + " to " + to, delegate { Replace(to); HardLink.Create(from, to); });
			else if (options.Move)
				Act("Move " + from + " to " + to, delegate { Replace(to); File.Move(from, to); });
			else if (options.MoveAtReboot)
				Act("Move at reboot " + from + " to " + to, delegate { MoveAtReboot.Queue(from, to); });
			else
				Act("Copy " + from + " to " + to, delegate { Copy(from, to); });

			if (options.ClearArchiveBit && !options.DryRun && File.Exists(from))
				ArchiveBit.Clear(from);
		}

		/// <summary>
		/// Files are identical when they have the same size and were last written in the same second.
		/// </summary>
		private static bool Identical(string first, string second)
		{
			if (!File.Exists(first) || !File.Exists(second))
				return false;
			FileInfo a = new FileInfo(first), b = new FileInfo(second);
			return a.Length == b.Length && Math.Abs((a.LastWriteTimeUtc - b.LastWriteTimeUtc).TotalSeconds) < 1;
		}

		private void Copy(string from, string to)
		{
			Replace(to);
			if (options.DontCopyMainDataStream)
				File.WriteAllBytes(to, new byte[0]);
			else
				File.Copy(from, to);
			File.SetLastWriteTimeUtc(to, File.GetLastWriteTimeUtc(from));
		}

		/// <summary>
		/// Clears the way for a new file or folder, whatever kind of entry stands there; a hard link
		/// is replaced, never written through, and a linked folder is unlinked, never emptied.
		/// </summary>
		private static void Replace(string file)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			if (Directory.Exists(file))
				Directory.Delete(file, (File.GetAttributes(file) & FileAttributes.ReparsePoint) == 0);
			else if (File.Exists(file))
				File.Delete(file);
		}

		/// <summary>
		/// Deletes what the destination holds and the source lacks or holds as another kind, below the
		/// destination only.
		/// </summary>
		private void DeleteExtra(string relative)
		{
			string to = Path.Combine(destination, relative);
			foreach (string entry in Directory.GetFileSystemEntries(to))
			{
				string name = Path.Combine(relative, Path.GetFileName(entry));
				string from = Path.Combine(source, name);
				bool isFolder = Directory.Exists(entry) && (File.GetAttributes(entry) & FileAttributes.ReparsePoint) == 0;
				try
				{
					if (isFolder && Directory.Exists(from))
						DeleteExtra(name);
					else if (isFolder)
						Act("Delete " + entry, delegate { Directory.Delete(entry, true); });
					else if (!isFolder && !File.Exists(from))
						Act("Delete " + entry, delegate { if (Directory.Exists(entry)) Directory.Delete(entry); else File.Delete(entry); });
				}
				catch (Exception ex)
				{
					Error("Cannot delete " + entry + ": " + ex.Message);
				}
			}
		}

		/// <summary>
		/// Does the action, or in a dry run only tells of it; verbose runs log each one.
		/// </summary>
		private void Act(string description, Action action)
		{
			if (!options.DryRun)
				action();
			Log((options.DryRun ? "(dry run) " : "") + description);
		}

		private void Log(string text)
		{
			if (options.Verbose && LogEntryText != null)
				LogEntryText(text);
		}

		private void Error(string text)
		{
			if (ErrorEntryText != null)
				ErrorEntryText("Error: " + text);
		}
	}
}
