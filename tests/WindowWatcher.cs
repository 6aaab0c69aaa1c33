using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Tests
{
	/// <summary>
	/// While it lives, answers each window the code under test opens in this process: notes what
	/// it says (a message box's text, else its title) and presses the first of the given buttons
	/// it has once that is enabled, or closes a window without one: a dialog at once, another window
	/// once it has stayed a while, since it may be about to open a dialog, or to close.
	/// </summary>
	public sealed class WindowWatcher : IDisposable
	{
		public readonly List<string> Seen = new List<string>();
		/// <summary>
		/// Called on each window before it is answered, to fill it in.
		/// </summary>
		public Action<Form> Fill = delegate { };
		/// <summary>
		/// Windows it leaves alone.
		/// </summary>
		public readonly List<Form> Left = new List<Form>();
		private readonly string[] buttons;
		private readonly Thread thread;
		private readonly List<Form> staying = new List<Form>();
		private volatile bool stopped;

		public WindowWatcher(params string[] buttons)
		{
			this.buttons = buttons;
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
					if (form == null || answered.Contains(form) || Left.Contains(form) || !form.IsHandleCreated || !form.Visible)
						continue;
					try
					{
						if (!(bool)form.Invoke(new Func<bool>(() => Answer(form))))
							continue;
					}
					catch (Exception)
					{
						continue;
					}
					answered.Add(form);
				}
			}
		}

		/// <summary>
		/// Presses the first of the buttons the form has, once it is enabled, or closes a form that has none.
		/// </summary>
		private bool Answer(Form form)
		{
			if (stopped)
				return false;
			Button press = null;
			foreach (Control control in Descendants(form))
				if (control is Button && Array.IndexOf(buttons, control.Text) >= 0)
					press = press ?? (Button)control;
			if (press != null && !press.Enabled)
				return false;
			if (press == null && !form.Modal && staying.IndexOf(form) < 0)
			{
				staying.Add(form);
				return false;
			}
			FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
			lock (Seen)
				Seen.Add(text != null ? (string)text.GetValue(form) : form.Text);
			Fill(form);
			if (press != null)
				press.PerformClick();
			else
				form.Close();
			return true;
		}

		private static IEnumerable<Control> Descendants(Control parent)
		{
			foreach (Control child in parent.Controls)
			{
				yield return child;
				foreach (Control grandchild in Descendants(child))
					yield return grandchild;
			}
		}

		/// <summary>
		/// Stops watching; it does not wait, since the watcher may be waiting for this thread.
		/// </summary>
		public void Dispose()
		{
			stopped = true;
		}
	}
}
