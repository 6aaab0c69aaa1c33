// Part of the console object model stand-in (see Page.cs): a page's list of objects, shown as the
// console shows it: the rows grouped by the default grouping, a column each (text and icon), the
// tasks as buttons that apply to the selected row, and the selected row's details.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Microsoft.EssentialBusinessServer.Console.ObjectModel
{
	public abstract class PageContent : IDisposable
	{
		public static PageContent Create<T>(ListProvider<T> provider, ListColumnCollection<T> columns, ListGroupingCollection<T> groupings,
			TaskCollection tasks, Converter<T, DetailColumnCollection> details) where T : class
		{
			return new PageContent<T>(provider, columns, groupings, tasks, details);
		}

		public abstract Control CreateView();

		public abstract void Dispose();
	}

	public class PageContent<T> : PageContent where T : class
	{
		private readonly ListProvider<T> provider;
		private readonly ListColumnCollection<T> columns;
		private readonly ListGroupingCollection<T> groupings;
		private readonly TaskCollection tasks;
		private readonly Converter<T, DetailColumnCollection> details;
		private readonly ListView list = new ListView { View = View.Details, FullRowSelect = true, MultiSelect = false, OwnerDraw = true, Dock = DockStyle.Fill, HideSelection = false };
		private readonly FlowLayoutPanel taskPanel = new FlowLayoutPanel { Dock = DockStyle.Right, Width = 180, FlowDirection = FlowDirection.TopDown };
		private readonly TextBox detailBox = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Bottom, Height = 150 };
		private readonly FlowLayoutPanel groupPanel = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 48, FlowDirection = FlowDirection.TopDown };

		internal PageContent(ListProvider<T> provider, ListColumnCollection<T> columns, ListGroupingCollection<T> groupings,
			TaskCollection tasks, Converter<T, DetailColumnCollection> details)
		{
			this.provider = provider;
			this.columns = columns;
			this.groupings = groupings;
			this.tasks = tasks;
			this.details = details;
		}

		public ListView List { get { return list; } }

		public T Selected { get { return list.SelectedItems.Count == 1 ? (T)list.SelectedItems[0].Tag : null; } }

		public override Control CreateView()
		{
			Panel view = new Panel { Dock = DockStyle.Fill };
			foreach (ListColumn<T> column in columns)
				list.Columns.Add(column.Header, 130);
			list.DrawColumnHeader += (sender, e) => e.DrawDefault = true;
			list.DrawSubItem += DrawCell;
			list.SelectedIndexChanged += delegate { ShowSelected(); };
			foreach (Task task in tasks)
			{
				Task run = task;
				Button button = new Button { Text = task.Name, Width = 170, Image = task.Icon == null ? null : task.Icon.ToBitmap(), ImageAlign = ContentAlignment.MiddleLeft, Tag = task };
				button.Click += delegate
				{
					// A task that fails shows its error, and the console goes on.
					try { run.Run(Selected); } catch (Exception e) { MessageBox.Show(e.Message, run.Name); }
					ShowSelected();
				};
				taskPanel.Controls.Add(button);
			}
			view.Controls.AddRange(new Control[] { list, groupPanel, taskPanel, detailBox });
			provider.DataChanged += (sender, e) =>
			{
				// Objects read while the view goes away are dropped.
				if (list.IsHandleCreated && !list.IsDisposed)
					try { list.BeginInvoke((Action)(() => Show(e.Objects))); } catch (InvalidOperationException) { }
			};
			list.HandleCreated += delegate { provider.Start(); };
			view.Disposed += delegate { provider.Dispose(); };
			ShowSelected();
			return view;
		}

		private void DrawCell(object sender, DrawListViewSubItemEventArgs e)
		{
			Icon icon = (Icon)e.SubItem.Tag;
			e.DrawBackground();
			if (e.Item.Selected)
				e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
			if (icon != null)
				e.Graphics.DrawIcon(icon, new Rectangle(e.Bounds.X + 1, e.Bounds.Y + 1, 16, 16));
			TextRenderer.DrawText(e.Graphics, e.SubItem.Text, list.Font, new Point(e.Bounds.X + 19, e.Bounds.Y + 2),
				e.Item.Selected ? SystemColors.HighlightText : SystemColors.WindowText);
		}

		/// <summary>
		/// The objects in their groups; the selected object stays selected.
		/// </summary>
		private void Show(ICollection<T> objects)
		{
			string selectedId = Selected == null ? null : provider.IdOf(Selected);
			Converter<T, ListGroup<T>> grouping = groupings.DefaultGrouping == null ? null : groupings.DefaultGrouping.GroupProvider;
			list.BeginUpdate();
			list.Items.Clear();
			list.Groups.Clear();
			while (groupPanel.Controls.Count > 0)
				groupPanel.Controls[0].Dispose();
			foreach (IGrouping<string, Tuple<T, ListGroup<T>>> group in objects.Select(o => Tuple.Create(o, grouping == null ? null : grouping(o)))
				.GroupBy(pair => pair.Item2 == null ? "" : pair.Item2.Name).OrderBy(group => group.Key))
			{
				ListGroup<T> listGroup = group.First().Item2;
				ListViewGroup viewGroup = new ListViewGroup(group.Key);
				if (listGroup != null)
				{
					list.Groups.Add(viewGroup);
					Icon icon = listGroup.IconProvider == null ? null : listGroup.IconProvider(new ReadOnlyCollection<T>(group.Select(pair => pair.Item1).ToList()));
					groupPanel.Controls.Add(new Label { Text = "      " + listGroup.Name + ": " + listGroup.Description, Image = icon == null ? null : icon.ToBitmap(),
						ImageAlign = ContentAlignment.MiddleLeft, AutoSize = false, Width = 500, Height = 20 });
				}
				foreach (Tuple<T, ListGroup<T>> pair in group)
				{
					ListViewItem row = new ListViewItem(columns[0].TextOf(pair.Item1), listGroup == null ? null : viewGroup) { Tag = pair.Item1, ToolTipText = provider.DisplayNameOf(pair.Item1) };
					for (int i = 1; i < columns.Count; i++)
						row.SubItems.Add(columns[i].TextOf(pair.Item1));
					// The icons are made once a reading, not on each paint.
					for (int i = 0; i < columns.Count; i++)
						row.SubItems[i].Tag = columns[i].IconProvider != null ? columns[i].IconProvider(pair.Item1) : i == 0 ? provider.IconOf(pair.Item1) : null;
					list.Items.Add(row);
					if (provider.IdOf(pair.Item1) == selectedId)
						row.Selected = true;
				}
			}
			list.EndUpdate();
			ShowSelected();
		}

		/// <summary>
		/// The selected object's details, and the tasks that apply to it.
		/// </summary>
		private void ShowSelected()
		{
			T selected = Selected;
			foreach (Button button in taskPanel.Controls)
			{
				TaskCondition condition = ((Task)button.Tag).ConditionFor(selected);
				button.Visible = condition != TaskCondition.NotApplicable;
				button.Enabled = condition == TaskCondition.Default;
			}
			StringBuilder text = new StringBuilder();
			if (selected != null)
				foreach (DetailColumn column in details(selected))
					foreach (DetailGroup group in column)
					{
						text.AppendLine(group.Name);
						foreach (string line in group)
							text.AppendLine(line);
					}
			detailBox.Text = text.ToString();
		}

		public override void Dispose()
		{
			provider.Dispose();
		}
	}
}
