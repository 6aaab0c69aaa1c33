using System.Collections.Generic;

namespace WelmeVio.Web.Mail
{
	/// <summary>
	/// Who a mail goes to, and who gets a copy.
	/// </summary>
	public class MailRecipients
	{
		public readonly List<MailAddress> To = new List<MailAddress>();
		public readonly List<MailAddress> CC = new List<MailAddress>();

		public void AddTo(MailAddress address)
		{
			To.Add(address);
		}

		public void AddCC(MailAddress address)
		{
			CC.Add(address);
		}
	}
}
