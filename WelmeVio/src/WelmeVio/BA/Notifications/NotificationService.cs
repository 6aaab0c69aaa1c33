/*
 * Sends one plain-text mail per call through a new SmtpClient, with the sender, host and port
 * taken from the saved mail server settings.
 */
using System.Net.Mail;
using WelmeVio.Web.Mail;

namespace WelmeVio.BA.Notifications
{
	/// <summary>
	/// Sends the product's mail through the saved mail server.
	/// </summary>
	public class NotificationService
	{
		public static NotificationService GetInstance()
		{
			return new NotificationService();
		}

		public void SendEmail(MailRecipients recipients, MailContent content)
		{
			// The settings are read again on every send, so a saved change applies to the next
			// mail.
			MailServer server = MailServer.CreateInstanceUsingSavedSettings();
			using (MailMessage message = new MailMessage())
			{
				message.From = new System.Net.Mail.MailAddress(server.FromAddress.EmailAddress, server.FromAddress.Name);
				recipients.To.ForEach(address => message.To.Add(new System.Net.Mail.MailAddress(address.EmailAddress, address.Name)));
				recipients.CC.ForEach(address => message.CC.Add(new System.Net.Mail.MailAddress(address.EmailAddress, address.Name)));
				message.Subject = content.Subject;
				message.Body = content.PlainTextBody;
				using (SmtpClient client = new SmtpClient(server.Host, server.Port))
					client.Send(message);
			}
		}
	}
}
