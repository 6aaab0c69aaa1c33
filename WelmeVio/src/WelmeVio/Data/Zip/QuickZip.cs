/*
 * Extracts the chosen entries of a zip archive into a folder. The overload without a password
 * passes null to the full one. When no password is given, the full one first scans the matching
 * file entries and throws if any is encrypted, so nothing is written in that case. It then
 * extracts each matching entry in archive order. Both passes use Matches, and any failure leaves
 * as a QuickZipException that wraps the first exception.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using ICSharpCode.SharpZipLib.Zip;

namespace WelmeVio.Data.Zip
{
	/// <summary>
	/// Extracts zip archives (Zip64 and encrypted entries included) through SharpZipLib.
	/// </summary>
	public static class QuickZip
	{
		public static void Unzip(string zipFile, string outputDir, bool keepFolders, bool overwrite, bool restoreDates, string[] masks)
		{
			Unzip(zipFile, outputDir, null, keepFolders, overwrite, restoreDates, masks);
		}

		/// <summary>
		/// Extracts the entries whose file names match one of the masks ("*" and "?" wildcards).
		/// Without a password an encrypted entry fails before anything is written.
		/// </summary>
		public static void Unzip(string zipFile, string outputDir, string password, bool keepFolders, bool overwrite, bool restoreDates, string[] masks)
		{
			try
			{
				using (ZipFile zip = new ZipFile(zipFile))
				{
					zip.Password = password;
					if (password == null)
					{
						foreach (ZipEntry entry in zip)
						{
							if (entry.IsFile && entry.IsCrypted && Matches(entry.Name, masks))
								throw new InvalidDecryptionPasswordException(string.Format("'{0}' is encrypted and needs a password", entry.Name));
						}
					}

					foreach (ZipEntry entry in zip)
					{
						if (!Matches(entry.Name, masks))
							continue;

						// With keepFolders false, every entry lands directly in outputDir, so two
						// entries with the same file name in different folders share one target.
						string target = Path.Combine(outputDir, keepFolders ? entry.Name : Path.GetFileName(entry.Name));
						if (entry.IsDirectory)
						{
							if (keepFolders)
								Directory.CreateDirectory(target);
							continue;
						}
						// With overwrite false, an existing file is skipped without an error.
						if (!overwrite && File.Exists(target))
							continue;

						// Creates the parent folders, which are needed when keepFolders keeps the
						// entry's path.
						Directory.CreateDirectory(Path.GetDirectoryName(target));
						try
						{
							using (Stream input = zip.GetInputStream(entry))
							using (Stream output = File.Create(target))
							{
								input.CopyTo(output);
							}
						}
						catch (ZipException ex)
						{
							// A read failure on an encrypted entry is reported as a wrong
							// password, and other zip errors are rethrown as they are; the outer
							// catch then wraps both, so the caller sees this as the inner
							// exception.
							if (entry.IsCrypted)
								throw new InvalidDecryptionPasswordException(string.Format("Wrong password for '{0}' ({1})", entry.Name, ex.Message));
							throw;
						}
						if (restoreDates)
							File.SetLastWriteTime(target, entry.DateTime);
					}
				}
			}
			catch (Exception ex)
			{
				throw new QuickZipException(ex.Message, ex);
			}
		}

		private static bool Matches(string entryName, string[] masks)
		{
			// Only the last name of the entry's path is matched, after a folder entry's trailing
			// '/' is trimmed: 'data/db.bak' gives 'db.bak' and 'data/' gives 'data'.
			string name = Path.GetFileName(entryName.TrimEnd('/'));
			foreach (string mask in masks)
			{
				// The mask is escaped, then '*' becomes '.*' and '?' becomes one character,
				// anchored and case-insensitive: 'DB*.bak' becomes DB.*\.bak and matches
				// 'db_full.BAK'.
				if (Regex.IsMatch(name, "^" + Regex.Escape(mask).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase))
					return true;
			}
			// An empty mask array matches nothing, so nothing is extracted.
			return false;
		}
	}
}
