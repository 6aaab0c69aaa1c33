/*
 * Copies file selections into a destination folder. SetupParameters must run before DoActivities,
 * which groups the selections by volume and gives each volume one activity, optionally reading
 * from a shadow copy. Copy walks folders recursively and hands files to CopyFile, which streams
 * each one into a temporary file beside the target and moves it into place. Log, Warning and Error
 * append to one shared log under a lock, and the error and warning counts decide how each activity
 * ends. Cancellation is checked before each entry, after each chunk and after each volume.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using WelmeVio.Activities;
using WelmeVio.BA.BackupSelections;
using WelmeVio.IO;
using WelmeVio.Replicator;
using WelmeVio.Replicator.Privileges;
using TraverserPath = WelmeVio.Traverser.Path;

namespace CopyAssist.CopyAssistProgress
{
	/// <summary>
	/// Copies the selections into the destination, one activity per source volume, as the
	/// overwriting option says; logs what it does and what fails, and stops when cancelled.
	/// </summary>
	public class CopyAssistProgressFormController
	{
		/// <summary>
		/// 1,048,576 bytes, so a 3,000,000-byte file is read in three chunks (1,048,576, 1,048,576
		/// and 902,848 bytes), each reported to progress and followed by a cancel check.
		/// </summary>
		private const int ChunkSize = 1 << 20;

		private readonly ActivityCollection activities = new ActivityCollection("CopyAssist", "Copy");
		/// <summary>
		/// Log, Warning and Error append only while holding a lock on this builder.
		/// </summary>
		private readonly StringBuilder replicatorLog = new StringBuilder();
		private readonly CopyAssistProgress progress = new CopyAssistProgress();
		private FileSelections selections;
		private TraverserPath destination;
		private bool verbose;
		private OverwritingOptions overwritingOptions;
		private bool takeOwnership;
		private bool warnAboutSkippingReparsePoints;
		private bool enableVSS;
		/// <summary>
		/// These counts are never reset between volumes, so an error on the first volume also ends
		/// every later volume's activity as Failed.
		/// </summary>
		private int errorCount;
		private int warningCount;

		public void SetupParameters(FileSelections selections, TraverserPath destination, bool verbose, OverwritingOptions overwritingOptions,
			bool takeOwnership, bool warnAboutSkippingReparsePoints, bool enableVSS)
		{
			this.selections = selections;
			this.destination = destination;
			this.verbose = verbose;
			this.overwritingOptions = overwritingOptions;
			this.takeOwnership = takeOwnership;
			this.warnAboutSkippingReparsePoints = warnAboutSkippingReparsePoints;
			this.enableVSS = enableVSS;
		}

		public ActivityCollection Activities { get { return activities; } }

		public StringBuilder ReplicatorLog { get { return replicatorLog; } }

		public int ErrorCount { get { return errorCount; } }

		public int WarningCount { get { return warningCount; } }

		public CopyAssistProgress Progress { get { return progress; } }

		public void DoActivities()
		{
			CopyAssistInstructions instructions = new CopyAssistInstructions(destination, selections, false);
			Directory.CreateDirectory(destination.FullPath);
			// Maps a volume key to its selections. For example, E:\a, E:\b and \\srv\share\x give
			// "E:\" with two paths and "\\srv\share" with one.
			Dictionary<string, List<string>> volumes = new Dictionary<string, List<string>>();
			foreach (FileSelection selection in selections.Selections)
			{
				string volume = VolumeOf(selection.Path);
				if (!volumes.ContainsKey(volume))
					volumes[volume] = new List<string>();
				volumes[volume].Add(selection.Path);
			}
			foreach (KeyValuePair<string, List<string>> volume in volumes)
			{
				Activity activity = activities.AddActivityAtomic(volume.Key, "Copying from " + volume.Key);
				progress.StartVolume(activity, volume.Key);
				// A null resource is allowed in a using statement. With VSS on, one CopyManager
				// per volume stays alive until all of that volume's selections are copied.
				using (CopyManager snapshot = enableVSS ? CopyManager.Create(new Options(), new List<TraverserPath> { new TraverserPath(volume.Key) }) : null)
				{
					if (snapshot != null)
						Log("Copying from a shadow copy of " + volume.Key);
					foreach (string selection in volume.Value)
					{
						// Only the source is translated into the snapshot; the target is still
						// taken from the original selection path.
						string source = (snapshot == null ? new TraverserPath(selection) : snapshot.Translate(new TraverserPath(selection))).FullPath;
						Copy(activity, source, instructions.TargetOf(selection));
					}
				}
				// A cancel ends this volume's activity with Warning and returns, so the remaining
				// volumes get no activity at all.
				if (progress.Cancelled)
				{
					progress.Cancel(activity);
					Warning("The copy was cancelled.");
					activity.End(ActivityStatus.Warning);
					return;
				}
				progress.Finish(activity);
				// Errors take precedence over warnings: any error gives Failed, otherwise any
				// warning gives Warning, otherwise Completed.
				activity.End(errorCount > 0 ? ActivityStatus.Failed : warningCount > 0 ? ActivityStatus.Warning : ActivityStatus.Completed);
			}
		}

		/// <summary>
		/// A drive (E:\), a share (\\server\share) or the root of this system.
		/// </summary>
		private static string VolumeOf(string path)
		{
			if (path.StartsWith(@"\\"))
			{
				// "\\srv\share\dir" splits into [srv, share, dir] and gives "\\srv\share"; "\\srv"
				// alone gives "\\srv".
				string[] parts = path.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
				return @"\\" + parts[0] + (parts.Length > 1 ? @"\" + parts[1] : "");
			}
			// "E:\data" gives "E:\"; a path without a drive letter, such as "/home", gives "/".
			return path.Length >= 2 && path[1] == ':' ? path.Substring(0, 2) + @"\" : "/";
		}

		private void Copy(Activity activity, string from, string to)
		{
			if (progress.Cancelled)
				return;
			// This check runs outside the try below. A nested entry whose attributes cannot be
			// read is caught by its parent folder's catch; a top-level selection's failure leaves
			// DoActivities.
			if (IsReparsePoint(from))
			{
				if (warnAboutSkippingReparsePoints)
					Warning("Skipped the reparse point " + from);
				return;
			}
			if (File.Exists(from))
			{
				CopyFile(activity, from, to);
				return;
			}
			try
			{
				Directory.CreateDirectory(to);
				// Extras are deleted before copying, so afterwards the folder holds only the names
				// the source has.
				if (overwritingOptions == OverwritingOptions.Mirror)
					DeleteExtra(from, to);
				foreach (string folder in Directory.GetDirectories(from))
					Copy(activity, folder, Path.Combine(to, Path.GetFileName(folder)));
				foreach (string file in Directory.GetFiles(from))
					Copy(activity, file, Path.Combine(to, Path.GetFileName(file)));
			}
			catch (Exception ex)
			{
				Error("Could not copy " + from + ": " + ex.Message);
			}
		}

		private void CopyFile(Activity activity, string from, string to)
		{
			progress.Progress(activity, from);
			FileInfo source = new FileInfo(from);
			ulong size = (ulong)source.Length;
			bool exists = File.Exists(to);
			// AddNewFilesOnly copies only missing files. AddNewCopyUpdatedFilesOnly also copies
			// when the source is newer and not Identical. Mirror copies whenever the files are not
			// Identical; for example, the same length with times 0.4 s apart is skipped.
			bool copy = !exists
				|| (overwritingOptions == OverwritingOptions.AddNewCopyUpdatedFilesOnly && source.LastWriteTimeUtc > File.GetLastWriteTimeUtc(to) && !Identical(source, new FileInfo(to)))
				|| (overwritingOptions == OverwritingOptions.Mirror && !Identical(source, new FileInfo(to)));
			if (!copy)
			{
				progress.UpdateFileNotCopied(size);
				Log("Skipped " + from + ", " + to + " is kept");
				return;
			}
			// Copied beside the destination's file and moved into place when complete, so a cancel
			// or a failure leaves the old copy as it was.
			string temporary = to + "." + Guid.NewGuid().ToString("N");
			try
			{
				using (FileStream input = source.OpenRead())
				using (FileStream output = File.Create(temporary))
				{
					byte[] buffer = new byte[ChunkSize];
					int read;
					while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
					{
						output.Write(buffer, 0, read);
						progress.UpdateBytesCopiedCurrentFile((ulong)read);
						progress.Progress(activity, from);
						if (progress.Cancelled)
							break;
					}
				}
				// A partial copy is discarded and the whole file is counted as not copied.
				if (progress.Cancelled)
				{
					File.Delete(temporary);
					progress.UpdateFileNotCopied(size);
					return;
				}
				// File.Move throws when the target exists, so the old file is removed first.
				if (exists)
					File.Delete(to);
				File.Move(temporary, to);
				// Restoring the source's write time lets Identical and the newer-than check match
				// on the next run.
				File.SetLastWriteTimeUtc(to, source.LastWriteTimeUtc);
				if (takeOwnership)
					Ownership.Take(to);
				progress.UpdateFileCopied(size);
				Log((exists ? "Overwrote " : "Copied ") + from + " to " + to);
			}
			catch (Exception ex)
			{
				if (File.Exists(temporary))
					File.Delete(temporary);
				progress.UpdateFileNotCopied(size);
				Error("Could not copy " + from + ": " + ex.Message);
			}
		}

		/// <summary>
		/// Deletes what the destination folder holds and the source folder lacks.
		/// </summary>
		private void DeleteExtra(string from, string to)
		{
			foreach (string entry in Directory.GetFileSystemEntries(to))
			{
				string name = Path.GetFileName(entry);
				if (File.Exists(Path.Combine(from, name)) || Directory.Exists(Path.Combine(from, name)))
					continue;
				// A reparse-point folder goes through File.Delete rather than being deleted
				// recursively.
				if (Directory.Exists(entry) && !IsReparsePoint(entry))
					Directory.Delete(entry, true);
				else
					File.Delete(entry);
				Log("Deleted " + entry);
			}
		}

		private static bool Identical(FileInfo a, FileInfo b)
		{
			// A length match plus write times less than one second apart counts as the same file.
			return a.Length == b.Length && Math.Abs((a.LastWriteTimeUtc - b.LastWriteTimeUtc).TotalSeconds) < 1;
		}

		private static bool IsReparsePoint(string path)
		{
			return (File.GetAttributes(path) & FileAttributes.ReparsePoint) != 0;
		}

		private void Log(string text)
		{
			// Plain entries are kept only when verbose; warnings and errors are always written and
			// counted.
			if (verbose)
				lock (replicatorLog)
					replicatorLog.AppendLine(text);
		}

		private void Warning(string text)
		{
			warningCount++;
			lock (replicatorLog)
				replicatorLog.AppendLine("Warning: " + text);
		}

		private void Error(string text)
		{
			errorCount++;
			lock (replicatorLog)
				replicatorLog.AppendLine("Error: " + text);
		}
	}
}
