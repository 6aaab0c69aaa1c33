namespace WelmeVio.Web.Mail
{
	/// <summary>
	/// The subject and text of a mail.
	/// </summary>
	public class MailContent
	{
		public string Subject;
		public string PlainTextBody;
	}
}
