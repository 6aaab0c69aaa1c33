// Stand-in for Internet Explorer's WebBrowser control, which has no engine under Mono: it keeps the
// page written into it and shows its text (not its head), a line per paragraph, heading or row;
// Print hands the page to the print spooler stand-in through IEPrinter, on the default printer, the
// spool folder Printers\Default under the data root.
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using WelmeVio.HelperApplications;

namespace System.Windows.Forms
{
	public class WebBrowser : TextBox
	{
		private readonly WebBrowserDocument document;
		private readonly StringBuilder html = new StringBuilder();

		public WebBrowser()
		{
			Multiline = true;
			ReadOnly = true;
			ScrollBars = ScrollBars.Vertical;
			document = new WebBrowserDocument(this);
		}

		public WebBrowserDocument Document { get { return document; } }

		public string DocumentText { get { return html.ToString(); } }

		/// <summary>
		/// Opens a blank page, the only one this stand-in knows.
		/// </summary>
		public void Navigate(string url)
		{
			html.Length = 0;
			Text = "";
		}

		internal void Write(string text)
		{
			html.Append(text);
			// The head is not shown; a cell ends with a tab.
			text = Regex.Replace(text, "<head>.*?</head>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase).Replace("</td>", "\t");
			AppendText(WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(text, "<(p|tr|h[1-6])[ >]", "\r\n$0"), "<[^>]*>", "")));
		}

		public void Print()
		{
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try
			{
				File.WriteAllText(Path.Combine(folder, "page.html"), DocumentText);
				IEPrinter.PrintUrls(new string[] { "Default" }, new string[] { Path.Combine(folder, "page.html") });
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}
	}

	public class WebBrowserDocument
	{
		private readonly WebBrowser browser;

		internal WebBrowserDocument(WebBrowser browser)
		{
			this.browser = browser;
		}

		public void Write(string html)
		{
			browser.Write(html);
		}
	}
}
