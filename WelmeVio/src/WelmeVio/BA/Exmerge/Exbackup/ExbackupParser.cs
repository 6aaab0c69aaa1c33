using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace WelmeVio.BA.Exmerge.Exbackup
{
	/// <summary>
	/// Follows the mailboxes in the output of exbackup.exe, whose progress lines are:
	///   Mailbox "&lt;name&gt;": &lt;n&gt; items
	///   Mailbox "&lt;name&gt;": item &lt;k&gt; restored      (or: failed)
	///   Mailbox "&lt;name&gt;": done
	/// Other lines are passed over.
	/// </summary>
	public class ExbackupParser
	{
		private static readonly Regex Progress = new Regex("^Mailbox \"(?<name>.*)\": (?:(?<count>\\d+) items|item \\d+ (?<result>restored|failed)|(?<done>done))$");
		private readonly List<ExbackupMailbox> mailboxes = new List<ExbackupMailbox>();

		/// <summary>
		/// Every mailbox met so far, in the order met.
		/// </summary>
		public IEnumerable<ExbackupMailbox> Mailboxes { get { return mailboxes; } }

		public void Parse(string line)
		{
			Match match = Progress.Match(line.Trim());
			if (!match.Success)
				return;
			ExbackupMailbox mailbox = mailboxes.Find(m => m.MailboxName == match.Groups["name"].Value);
			if (mailbox == null)
			{
				mailbox = new ExbackupMailbox { MailboxName = match.Groups["name"].Value };
				mailboxes.Add(mailbox);
			}
			if (match.Groups["count"].Success)
				mailbox.ItemsCount = int.Parse(match.Groups["count"].Value);
			else if (match.Groups["result"].Success)
			{
				mailbox.ItemsProcessedCount++;
				if (match.Groups["result"].Value == "restored")
					mailbox.ItemsSuccessfulCount++;
			}
			else
				mailbox.Finished = true;
		}

		/// <summary>
		/// The tool has ended: the mailboxes it left open are finished as they stand.
		/// </summary>
		public void ForceFinish()
		{
			foreach (ExbackupMailbox mailbox in mailboxes)
				mailbox.Finished = true;
		}
	}
}
