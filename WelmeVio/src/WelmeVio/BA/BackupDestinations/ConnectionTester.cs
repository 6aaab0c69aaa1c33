using System;
using System.Collections.Generic;
using System.IO;

namespace WelmeVio.BA.BackupDestinations
{
	/// <summary>
	/// A test that a destination can be reached and written, run by a process of its own. The
	/// requester writes Temp\TestConnection.config under the data root, lines "Name=Value":
	/// Destination, and StartedProcessId once it has started the test process; the test adds
	/// TestCompleted and TestDetails.
	/// </summary>
	public class ConnectionTester
	{
		public static int TimeoutValueInSeconds = 5;

		private Dictionary<string, string> values = new Dictionary<string, string>();

		private static string ConfigFile { get { return Path.Combine(ProductData.Folder("Temp"), "TestConnection.config"); } }

		/// <summary>
		/// The test as the config file describes it; empty when there is no file yet.
		/// </summary>
		public static ConnectionTester CreateConnectionTesterFromSettings()
		{
			ConnectionTester tester = new ConnectionTester();
			if (File.Exists(ConfigFile))
				foreach (string line in File.ReadAllLines(ConfigFile))
					if (line.IndexOf('=') > 0)
						tester.values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
			return tester;
		}

		public bool HasInfoAboutStartedTestProcess { get { return values.ContainsKey("StartedProcessId"); } }

		public bool TestCompleted
		{
			get { return values.ContainsKey("TestCompleted") && bool.Parse(values["TestCompleted"]); }
			set { values["TestCompleted"] = value.ToString(); }
		}

		public string TestDetails
		{
			get { string details; return values.TryGetValue("TestDetails", out details) ? details : null; }
			set { values["TestDetails"] = value.Replace("\n", " "); }
		}

		/// <summary>
		/// Writes and removes a file at the destination, and saves the result; throws the IO error
		/// of a destination that is not named, or cannot be reached or written.
		/// </summary>
		public void PerformTest()
		{
			string destination;
			if (!values.TryGetValue("Destination", out destination))
				throw new IOException("The test names no destination.");
			string probe = Path.Combine(destination, "TestConnection.tmp");
			try
			{
				File.WriteAllText(probe, "test");
			}
			catch (UnauthorizedAccessException e)
			{
				throw new IOException(e.Message, e);
			}
			File.Delete(probe);
			TestCompleted = true;
			TestDetails = "The destination " + destination + " can be reached and written.";
			SaveToFile();
		}

		public void SaveToFile()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> value in values)
				lines.Add(value.Key + "=" + value.Value);
			File.WriteAllLines(ConfigFile, lines);
		}
	}
}
