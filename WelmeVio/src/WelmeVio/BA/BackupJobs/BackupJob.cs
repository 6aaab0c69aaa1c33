/*
 * Parses a job's file into the job, its destination and its engine, and writes them back in a
 * fixed order; LoadAll loads every .job file in the Jobs folder, sorted by id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using WelmeVio.BA.BackupDestinations;
using WelmeVio.BA.BackupEngines;

namespace WelmeVio.BA.BackupJobs
{
	/// <summary>
	/// A backup job, stored as Jobs\&lt;id&gt;.job under the data root: lines "Name=Value" with Name,
	/// Source (one line per folder), Destination, and optionally NetOnlyIDUserName,
	/// NetOnlyIDPassword, NetOnlyIDDomain; RunNowCount and LastRunNowDateTime are kept there too.
	/// </summary>
	[Serializable]
	public class BackupJob
	{
		public string Id;
		public string Name;
		public BackupDestination Destination = new BackupDestination();
		public BackupEngine Engine = new BackupEngine();
		public int RunNowCount;
		public DateTime LastRunNowDateTime;

		internal static BackupJob Load(string id)
		{
			BackupJob job = new BackupJob();
			job.Id = id;
			List<string> sources = new List<string>();
			foreach (string line in File.ReadAllLines(FileOf(id)))
			{
				// Lines without '=' are skipped and unknown names are ignored; a repeated name
				// overwrites the earlier value, except Source, whose values accumulate.
				int equals = line.IndexOf('=');
				if (equals < 0)
					continue;
				string value = line.Substring(equals + 1).Trim();
				switch (line.Substring(0, equals).Trim())
				{
					case "Name": job.Name = value; break;
					case "Source": sources.Add(value); break;
					// One Destination value sets both the destination path and the engine's target
					// folder, so the two match after a load.
					case "Destination": job.Destination.Path = job.Engine.DestinationFolder = value; break;
					case "NetOnlyIDUserName": job.Engine.NetOnlyIDUserName = value; break;
					case "NetOnlyIDPassword": job.Engine.NetOnlyIDPassword = value; break;
					case "NetOnlyIDDomain": job.Engine.NetOnlyIDDomain = value; break;
					// A malformed number or date makes Parse throw, which fails the whole load.
					case "RunNowCount": job.RunNowCount = int.Parse(value); break;
					case "LastRunNowDateTime": job.LastRunNowDateTime = DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind); break;
				}
			}
			job.Engine.Sources = sources.ToArray();
			return job;
		}

		internal static List<BackupJob> LoadAll()
		{
			List<BackupJob> jobs = new List<BackupJob>();
			foreach (string file in Directory.GetFiles(ProductData.Folder("Jobs"), "*.job"))
				jobs.Add(Load(Path.GetFileNameWithoutExtension(file)));
			// The ordinal comparison puts "10" before "9".
			jobs.Sort((a, b) => string.CompareOrdinal(a.Id, b.Id));
			return jobs;
		}

		internal void Save()
		{
			List<string> lines = new List<string> { "Name=" + Name };
			foreach (string source in Engine.Sources)
				lines.Add("Source=" + source);
			lines.Add("Destination=" + Destination.Path);
			// Credentials are written only when a user name is set, so an empty user name drops
			// all three lines.
			if (Engine.IsNetOnlyIDRequired)
			{
				lines.Add("NetOnlyIDUserName=" + Engine.NetOnlyIDUserName);
				lines.Add("NetOnlyIDPassword=" + Engine.NetOnlyIDPassword);
				lines.Add("NetOnlyIDDomain=" + Engine.NetOnlyIDDomain);
			}
			lines.Add("RunNowCount=" + RunNowCount);
			// The round-trip format "o" matches the RoundtripKind parse in Load.
			lines.Add("LastRunNowDateTime=" + LastRunNowDateTime.ToString("o", CultureInfo.InvariantCulture));
			File.WriteAllLines(FileOf(Id), lines);
		}

		private static string FileOf(string id)
		{
			// GetFileName keeps only the id's last segment, so an id "a/b" maps to b.job.
			return Path.Combine(ProductData.Folder("Jobs"), Path.GetFileName(id) + ".job");
		}
	}
}
