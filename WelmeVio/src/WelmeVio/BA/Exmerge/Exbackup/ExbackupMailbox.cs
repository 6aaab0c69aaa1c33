using System;

namespace WelmeVio.BA.Exmerge.Exbackup
{
	/// <summary>
	/// How far the restore of one mailbox got.
	/// </summary>
	[Serializable]
	public class ExbackupMailbox
	{
		public string MailboxName;
		public int ItemsCount;
		public int ItemsProcessedCount;
		public int ItemsSuccessfulCount;
		public bool Finished;

		public ExbackupMailbox Copy()
		{
			return (ExbackupMailbox)MemberwiseClone();
		}
	}
}
