using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WelmeVio.Activities;

namespace WelmeVio.BA.Activities.Controls
{
	/// <summary>
	/// Follows an activity collection: a row per activity with its status, the steps of a row
	/// indented under it, and under them the detail of the latest started row, in the view its
	/// ActivityDetailDisplay names, else as text. It reads the activities twice a second, so they
	/// may change on any thread.
	/// </summary>
	public class ActivityMonitor : UserControl
	{
		protected readonly ListView list = new ListView();
		private readonly Panel detailPanel = new Panel();
		private readonly Timer timer = new Timer();
		private readonly Dictionary<Type, Control> views = new Dictionary<Type, Control>();
		private ActivityCollection activities;

		public ActivityMonitor()
		{
			list.View = View.Details;
			list.Columns.Add("Activity", 300);
			list.Columns.Add("Status", 120);
			list.Dock = DockStyle.Top;
			list.Height = 80;
			detailPanel.Dock = DockStyle.Fill;
			Controls.Add(detailPanel);
			Controls.Add(list);
			timer.Interval = 500;
			timer.Tick += delegate { Refresh(activities); };
		}

		public bool GroupSubActivities { get; set; }

		public void BindToActivity(ActivityCollection activityCollection)
		{
			activities = activityCollection;
			Refresh(activities);
			timer.Start();
		}

		private void Refresh(ActivityCollection collection)
		{
			// Each row, and its steps indented under it.
			List<Activity> rows = new List<Activity>(collection), all = new List<Activity>();
			foreach (Activity row in rows)
			{
				all.Add(row);
				if (row is ActivityCollection)
					all.AddRange((ActivityCollection)row);
			}
			while (list.Items.Count < all.Count)
				list.Items.Add(new ListViewItem(new[] { "", "" }));
			Activity latest = null;
			for (int i = 0; i < all.Count; i++)
			{
				bool step = !rows.Contains(all[i]);
				list.Items[i].SubItems[0].Text = (step ? "    " : "") + all[i].Description;
				list.Items[i].SubItems[1].Text = all[i].Status.ToString();
				if (!step && all[i].Status != ActivityStatus.NotStarted)
					latest = all[i];
			}
			if (latest != null && latest.Detail != null)
				ShowDetail(latest.Detail);
		}

		private void ShowDetail(object detail)
		{
			ActivityDetailDisplayAttribute display = (ActivityDetailDisplayAttribute)Attribute.GetCustomAttribute(detail.GetType(), typeof(ActivityDetailDisplayAttribute));
			Type viewType = display == null ? typeof(TextDetail) : Type.GetType(display.TypeName, true);
			Control view;
			if (!views.TryGetValue(viewType, out view))
			{
				view = (Control)Activator.CreateInstance(viewType);
				view.Dock = DockStyle.Fill;
				views[viewType] = view;
				detailPanel.Controls.Clear();
				detailPanel.Controls.Add(view);
			}
			((IActivityDetail)view).ActivityDetail = detail;
		}

		/// <summary>
		/// Shows a detail that names no view of its own as its text.
		/// </summary>
		private class TextDetail : Label, IActivityDetail
		{
			public object ActivityDetail { set { Text = value.ToString(); } }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				timer.Dispose();
			base.Dispose(disposing);
		}
	}
}
