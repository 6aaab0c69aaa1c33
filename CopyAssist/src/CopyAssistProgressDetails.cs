/*
 * A user control that shows a copy's progress. Each set of ActivityDetail takes the progress
 * object and rewrites a single filling label with the drive, status, elapsed time, current file
 * and the file and byte totals.
 */
using System.Drawing;
using System.Windows.Forms;
using WelmeVio.BA.Activities;

namespace CopyAssist
{
	/// <summary>
	/// Shows the progress of a copy: the drive, status and file now, and the counts so far.
	/// </summary>
	public class CopyAssistProgressDetails : UserControl, IActivityDetail
	{
		private readonly Label text = new Label();

		public CopyAssistProgressDetails()
		{
			text.Dock = DockStyle.Fill;
			text.Font = new Font("Tahoma", 8.25F);
			Controls.Add(text);
		}

		public object ActivityDetail
		{
			set
			{
				// Any value that is not a CopyAssistProgress throws InvalidCastException here.
				CopyAssistProgress.CopyAssistProgress p = (CopyAssistProgress.CopyAssistProgress)value;
				// N0 adds group separators with no decimals; for example, 1234567 shows as
				// "1,234,567" under an English culture.
				text.Text = string.Format("Drive: {0}\nStatus: {1}\nTime elapsed: {2:hh\\:mm\\:ss}\nCurrent file: {3} ({4:N0} of {5:N0} bytes)\n"
					+ "Files processed: {6:N0} (copied {7:N0}, not copied {8:N0})\nBytes processed: {9:N0} (copied {10:N0}, not copied {11:N0})",
					p.CurrentDrive, p.CurrentStatus, p.TimeElapsed, p.CurrentFile, p.BytesCopiedCurrentFile, p.CurrentFileSize,
					p.FilesProcessed, p.FilesCopied, p.FilesNotCopied, p.BytesProcessed, p.BytesCopied, p.BytesNotCopied);
			}
		}
	}
}
