// Part of the console object model stand-in (see Page.cs): the tasks a page offers.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

namespace Microsoft.EssentialBusinessServer.Console.ObjectModel
{
	/// <summary>
	/// Default: the task can run on the object; Disabled: shown but not now; NotApplicable: not shown.
	/// </summary>
	public enum TaskCondition
	{
		Default,
		Disabled,
		NotApplicable
	}

	public enum UiActivation
	{
		OnDemand
	}

	public abstract class Task
	{
		protected Task(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
		public Icon Icon { get; set; }
		public string Description { get; set; }

		/// <summary>
		/// Whether the task can run on the selected object (null when none is selected).
		/// </summary>
		public abstract TaskCondition ConditionFor(object selected);

		/// <summary>
		/// Runs the task on the console's thread.
		/// </summary>
		public abstract void Run(object selected);
	}

	public class TaskCollection : List<Task>
	{
	}

	/// <summary>
	/// A task of the page, needing no selection.
	/// </summary>
	public class AsyncUiTask : Task
	{
		private readonly Converter<object, object> handler;

		public AsyncUiTask(string name, Converter<object, object> handler)
			: base(name)
		{
			this.handler = handler;
		}

		public override TaskCondition ConditionFor(object selected)
		{
			return TaskCondition.Default;
		}

		public override void Run(object selected)
		{
			handler(null);
		}
	}

	/// <summary>
	/// A task on the selected object.
	/// </summary>
	public abstract class SelectionTask<T> : Task where T : class
	{
		protected SelectionTask(string name)
			: base(name)
		{
		}

		public Converter<T, TaskCondition> ConditionProvider { get; set; }

		public override TaskCondition ConditionFor(object selected)
		{
			T item = selected as T;
			if (item == null)
				return TaskCondition.NotApplicable;
			return ConditionProvider == null ? TaskCondition.Default : ConditionProvider(item);
		}
	}

	public class AsyncUiTask<T> : SelectionTask<T> where T : class
	{
		private readonly Func<T, object, object> handler;
		private T running;

		public AsyncUiTask(string name, Func<T, object, object> handler)
			: base(name)
		{
			this.handler = handler;
		}

		public UiActivation UiActivation { get; set; }

		/// <summary>
		/// Whether two objects are the same argument: the task does not run again on an argument
		/// it is running on.
		/// </summary>
		public Func<T, T, bool> ArgumentEquality { get; set; }

		public override void Run(object selected)
		{
			T item = (T)selected;
			if (running != null && (ArgumentEquality == null ? running == item : ArgumentEquality(running, item)))
				return;
			running = item;
			try
			{
				handler(item, null);
			}
			finally
			{
				running = null;
			}
		}
	}

	/// <summary>
	/// Starts a program.
	/// </summary>
	public class ProcessTask<T> : SelectionTask<T> where T : class
	{
		private readonly string path;

		public ProcessTask(string name, string path)
			: base(name)
		{
			this.path = path;
		}

		public override void Run(object selected)
		{
			Process.Start(path);
		}
	}
}
