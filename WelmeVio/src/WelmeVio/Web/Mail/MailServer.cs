using System;
using System.Runtime.Serialization;
using WelmeVio.Settings;

namespace WelmeVio.Web.Mail
{
	/// <summary>
	/// The SMTP server that the product's mail goes through, and the address it comes from, as saved
	/// in the settings.
	/// </summary>
	[Serializable]
	public class MailServer : SettingsBase
	{
		[Setting] private bool enabled;
		[Setting] private string host = "";
		[Setting] private int port = 25;
		[Setting] private string fromAddress = "";

		public MailServer()
		{
		}

		protected MailServer(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public static MailServer CreateInstanceUsingSavedSettings()
		{
			MailServer server = new MailServer();
			server.LoadSettings();
			return server;
		}

		public bool Enabled { get { return enabled; } set { enabled = value; } }

		public string Host { get { return host; } set { host = value; } }

		public int Port { get { return port; } set { port = value; } }

		public MailAddress FromAddress { get { return new MailAddress(fromAddress); } set { fromAddress = value.Name + " <" + value.EmailAddress + ">"; } }
	}
}
