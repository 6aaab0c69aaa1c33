using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelmeVio.BA.BackupSchemes
{
	/// <summary>
	/// When and how a destination's backups run.
	/// </summary>
	[Serializable]
	public class BackupScheme
	{
		/// <summary>
		/// Prepares a run now. Attended, the user confirms it in a dialog; false when cancelled.
		/// disableScheduled would keep the next scheduled run from starting; no schedule runs jobs here.
		/// </summary>
		public bool RunNow(bool unattended, out RunNowConfiguration runNowConfiguration, bool disableScheduled)
		{
			runNowConfiguration = null;
			if (!unattended && !Confirm())
				return false;
			runNowConfiguration = new RunNowConfiguration();
			runNowConfiguration.RunNowTime = DateTimeEx.Now;
			return true;
		}

		private static bool Confirm()
		{
			using (Form dialog = new Form())
			{
				dialog.Text = "Run backup now";
				dialog.ClientSize = new Size(320, 90);
				dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
				dialog.StartPosition = FormStartPosition.CenterScreen;
				Label question = new Label { Text = "Do you want to run this backup job now?", Location = new Point(12, 15), AutoSize = true };
				Button run = new Button { Text = "Run now", DialogResult = DialogResult.OK, Location = new Point(146, 52) };
				Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(232, 52) };
				dialog.Controls.AddRange(new Control[] { question, run, cancel });
				dialog.AcceptButton = run;
				dialog.CancelButton = cancel;
				return dialog.ShowDialog() == DialogResult.OK;
			}
		}
	}
}
