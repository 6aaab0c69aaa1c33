using System;
using System.Collections.Generic;
using System.Text;
using WelmeVio.BA.BackupJobs;

namespace WelmeVio.BA.Exmerge.Exbackup
{
	/// <summary>
	/// The progress of a restore, as an activity shows it: the mailboxes and their counts, under the
	/// execution, server and label it is shown for.
	/// </summary>
	[Serializable]
	public class ExbackupProgress
	{
		private string executionKey;
		private string server;
		private string label;
		private List<ExbackupMailbox> mailboxes = new List<ExbackupMailbox>();

		public ExbackupProgress(ExecutionKey executionKey, string server, string label)
		{
			this.executionKey = executionKey.Key;
			this.server = server;
			this.label = label;
		}

		public IEnumerable<ExbackupMailbox> MailboxesInProgress { get { return mailboxes; } }

		/// <summary>
		/// Takes a copy of where the parser stands.
		/// </summary>
		public void Update(ExbackupParser parser)
		{
			List<ExbackupMailbox> copy = new List<ExbackupMailbox>();
			foreach (ExbackupMailbox mailbox in parser.Mailboxes)
				copy.Add(mailbox.Copy());
			mailboxes = copy;
		}

		public override string ToString()
		{
			StringBuilder text = new StringBuilder(string.Format("{0} on {1} ({2})", label, server, executionKey));
			foreach (ExbackupMailbox mailbox in mailboxes)
				text.AppendFormat("; {0}: {1} of {2} processed, {3} successful{4}", mailbox.MailboxName, mailbox.ItemsProcessedCount,
					mailbox.ItemsCount, mailbox.ItemsSuccessfulCount, mailbox.Finished ? ", finished" : "");
			return text.ToString();
		}
	}
}
