using System.Drawing;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace WelmeVio.BA.BackupReporting
{
	/// <summary>
	/// Shows a backup report. Mono has no HTML engine, so the page is shown as its text: a line per
	/// row, cells apart.
	/// </summary>
	public class HTMLReportForm : Form
	{
		public HTMLReportForm(string report, bool modal)
		{
			Text = "Backup report";
			ClientSize = new Size(560, 360);
			StartPosition = FormStartPosition.CenterParent;
			string text = Regex.Replace(report ?? "", @"</(tr|h\d|p|title)>|<br\s*/?>", "\n", RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"</t[hd]>", "\t", RegexOptions.IgnoreCase);
			text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
			Button close = new Button { Text = "Close", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
			CancelButton = close;
			Controls.Add(new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, Text = text.Trim().Replace("\n", "\r\n") });
			Controls.Add(close);
		}
	}
}
