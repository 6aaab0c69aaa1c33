using System;

namespace WelmeVio.BA.BackupJobs
{
	/// <summary>
	/// Names one execution of a job: "&lt;job key&gt;.&lt;job seq&gt;", e.g. "1.2".
	/// </summary>
	[Serializable]
	public class ExecutionKey
	{
		private int jobKey;
		private int jobSeq;

		/// <summary>
		/// Throws FormatException for anything but two whole numbers joined by a dot.
		/// </summary>
		public ExecutionKey(string key)
		{
			string[] parts = key.Split('.');
			if (parts.Length != 2 || !int.TryParse(parts[0], out jobKey) || !int.TryParse(parts[1], out jobSeq) || jobKey < 0 || jobSeq < 0)
				throw new FormatException("'" + key + "' is not an execution key <job key>.<job seq>");
		}

		public string Key { get { return jobKey + "." + jobSeq; } }
	}
}
