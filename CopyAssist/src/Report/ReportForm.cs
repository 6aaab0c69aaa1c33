/*
 * A read-only, scrolling, non-wrapping text window titled with the application name, to which the
 * log of a copy is appended.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CopyAssist.Report
{
	/// <summary>
	/// Shows the log of a copy.
	/// </summary>
	public class ReportForm : Form
	{
		private readonly TextBox text = new TextBox();

		public ReportForm()
		{
			Text = Properties.Resources.AppName;
			ClientSize = new Size(640, 400);
			StartPosition = FormStartPosition.CenterParent;
			text.Multiline = true;
			text.ReadOnly = true;
			text.ScrollBars = ScrollBars.Both;
			text.WordWrap = false;
			text.Dock = DockStyle.Fill;
			Controls.Add(text);
		}

		public void AddText(string report)
		{
			// Normalises line ends to CRLF, which the TextBox needs for line breaks. For example,
			// "a\nb\r\nc" becomes "a\r\nb\r\nc"; replacing "\r\n" first avoids "\r\r\n".
			text.AppendText(report.Replace("\r\n", "\n").Replace("\n", "\r\n"));
		}
	}
}
