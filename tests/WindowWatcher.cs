using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Tests
{
	/// <summary>
	/// While it lives, answers each window the code under test opens in this process: notes what
	/// it says (a message box's text, else its title) and presses the button of the given text,
	/// or closes it.
	/// </summary>
	public sealed class WindowWatcher : IDisposable
	{
		public readonly List<string> Seen = new List<string>();
		private readonly string button;
		private readonly Thread thread;
		private volatile bool stopped;

		public WindowWatcher(string button)
		{
			this.button = button;
			thread = new Thread(Watch);
			thread.IsBackground = true;
			thread.Start();
		}

		private void Watch()
		{
			List<Form> answered = new List<Form>();
			while (!stopped)
			{
				Thread.Sleep(200);
				Form[] forms;
				try
				{
					forms = new Form[Application.OpenForms.Count];
					((System.Collections.ICollection)Application.OpenForms).CopyTo(forms, 0);
				}
				catch (Exception)
				{
					continue;
				}
				foreach (Form form in forms)
				{
					if (form == null || answered.Contains(form) || !form.IsHandleCreated || !form.Visible)
						continue;
					answered.Add(form);
					FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
					lock (Seen)
						Seen.Add(text != null ? (string)text.GetValue(form) : form.Text);
					form.BeginInvoke(new MethodInvoker(delegate
					{
						foreach (Control control in form.Controls)
							if (control is Button && control.Text == button)
							{
								((Button)control).PerformClick();
								return;
							}
						form.Close();
					}));
				}
			}
		}

		public void Dispose()
		{
			stopped = true;
			thread.Join();
		}
	}
}
