using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace WelmeVio.DB
{
	/// <summary>
	/// A SQL backup file as the product names it: &lt;folder&gt;\&lt;server&gt;\&lt;database&gt;_&lt;yyyyMMddHHmmss&gt;_&lt;kind&gt;.bak,
	/// the server's instance separator \ written as $ and the kind Full, Diff or Log.
	/// </summary>
	public class BackupFileSpecification
	{
		private static readonly Regex Name = new Regex(@"^(?<database>.+)_(?<time>\d{14})_(?<kind>Full|Diff|Log)\.bak$", RegexOptions.IgnoreCase);
		private const string TimeFormat = "yyyyMMddHHmmss";

		public readonly string BackupFilename;
		public readonly string Path;
		public readonly string Server;
		public readonly string Database;
		public readonly DateTime BackupDateTime;
		public readonly string Kind;

		/// <summary>
		/// Parses the file's name; throws FormatException for a name not of this form.
		/// </summary>
		public BackupFileSpecification(string filename)
		{
			Match match = Name.Match(System.IO.Path.GetFileName(filename));
			if (!match.Success)
				throw new FormatException("'" + filename + "' is not the name of a SQL backup");
			BackupFilename = filename;
			Path = System.IO.Path.GetDirectoryName(filename);
			Server = System.IO.Path.GetFileName(Path).Replace('$', '\\');
			Database = match.Groups["database"].Value;
			BackupDateTime = DateTime.ParseExact(match.Groups["time"].Value, TimeFormat, CultureInfo.InvariantCulture);
			Kind = match.Groups["kind"].Value;
		}

		/// <summary>
		/// The specification of a new backup of the database into the folder.
		/// </summary>
		public static BackupFileSpecification Create(string folder, string server, string database, string kind, DateTime time)
		{
			return new BackupFileSpecification(System.IO.Path.Combine(folder, server.Replace('\\', '$'),
				database + "_" + time.ToString(TimeFormat, CultureInfo.InvariantCulture) + "_" + kind + ".bak"));
		}

		/// <summary>
		/// The backups in the folders and their sub-folders, oldest first.
		/// </summary>
		public static List<BackupFileSpecification> FindAll(IEnumerable<string> folders)
		{
			List<BackupFileSpecification> found = new List<BackupFileSpecification>();
			foreach (string folder in folders.Where(Directory.Exists))
				foreach (string file in Directory.GetFiles(folder, "*.bak", SearchOption.AllDirectories))
					if (Name.IsMatch(System.IO.Path.GetFileName(file)))
						found.Add(new BackupFileSpecification(file));
			return found.OrderBy(spec => spec.BackupDateTime).ToList();
		}
	}
}
