// Part of the console object model stand-in (see Page.cs): the providers of a list's objects.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;

namespace Microsoft.EssentialBusinessServer.Console.ObjectModel
{
	public abstract class ListProvider<T> : IDisposable where T : class
	{
		/// <summary>
		/// Raised with the new objects whenever they were read again.
		/// </summary>
		public event EventHandler<DataEventArgs<T>> DataChanged;

		protected void OnDataChanged(ICollection<T> objects)
		{
			if (DataChanged != null)
				DataChanged(this, new DataEventArgs<T>(objects));
		}

		protected virtual Icon GetObjectIcon(T businessObject)
		{
			return SystemIcons.Application;
		}

		protected virtual string GetObjectDisplayName(T businessObject)
		{
			return businessObject.ToString();
		}

		protected virtual string GetObjectId(T businessObject)
		{
			return businessObject.ToString();
		}

		public Icon IconOf(T businessObject) { return GetObjectIcon(businessObject); }
		public string DisplayNameOf(T businessObject) { return GetObjectDisplayName(businessObject); }
		public string IdOf(T businessObject) { return GetObjectId(businessObject); }

		public abstract void Start();

		public virtual void Dispose()
		{
		}
	}

	public class DataEventArgs<T> : EventArgs
	{
		public DataEventArgs(ICollection<T> objects)
		{
			Objects = objects;
		}

		public ICollection<T> Objects { get; private set; }
	}

	/// <summary>
	/// Reads its objects on a thread of its own, again each polling interval.
	/// </summary>
	public abstract class PollingListProvider<T> : ListProvider<T> where T : class
	{
		private readonly TimeSpan pollingInterval;
		private Timer timer;

		protected PollingListProvider(TimeSpan pollingInterval, ListColumnCollection<T> columns)
		{
			this.pollingInterval = pollingInterval;
		}

		protected abstract ICollection<T> GetData();

		public override void Start()
		{
			timer = new Timer(delegate
			{
				OnDataChanged(GetData());
				timer.Change(pollingInterval, TimeSpan.FromMilliseconds(-1));
			});
			timer.Change(TimeSpan.Zero, TimeSpan.FromMilliseconds(-1));
		}

		public override void Dispose()
		{
			if (timer != null)
				timer.Dispose();
		}
	}
}
