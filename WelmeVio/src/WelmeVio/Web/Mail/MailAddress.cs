namespace WelmeVio.Web.Mail
{
	/// <summary>
	/// An e-mail address with the name shown for it, read from "Name &lt;address&gt;" or "address".
	/// </summary>
	public class MailAddress
	{
		public readonly string Name;
		public readonly string EmailAddress;

		public MailAddress(string address)
		{
			int open = address.IndexOf('<');
			Name = open < 0 ? "" : address.Substring(0, open).Trim();
			EmailAddress = open < 0 ? address.Trim() : address.Substring(open + 1).TrimEnd('>', ' ');
		}
	}
}
