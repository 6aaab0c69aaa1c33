/*
 * Runs commands one at a time on the daemon's own thread: Execute queues a work item and blocks
 * until Run executes it against this daemon and sets its event, then returns the result or
 * rethrows the error to the caller. Stop ends further queueing, and Run ends once the queue
 * drains.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using WelmeVio.Commands.Remoting;
using WelmeVio.Threading;

namespace WelmeVio.Daemons
{
	/// <summary>
	/// A daemon runs the commands sent to it one at a time on its own thread; once killed it takes
	/// no more.
	/// </summary>
	public abstract class CommandDaemon : BaseWorkerThread
	{
		private class Work
		{
			public Command Command;
			public object Result;
			public Exception Error;
			public ManualResetEvent Done = new ManualResetEvent(false);
		}

		private BlockingCollection<Work> queue = new BlockingCollection<Work>();

		protected CommandDaemon()
		{
			StartThread();
		}

		public object Execute(Command command)
		{
			Work work = new Work();
			work.Command = command;
			try
			{
				queue.Add(work);
			}
			catch (InvalidOperationException)
			{
				// Add throws once Stop has called CompleteAdding.
				throw new InvalidOperationException(GetType().Name + " has been stopped");
			}
			work.Done.WaitOne();
			if (work.Error != null)
				throw work.Error;
			return work.Result;
		}

		protected override void Run()
		{
			foreach (Work work in queue.GetConsumingEnumerable())
			{
				try
				{
					work.Result = work.Command.Execute(this);
				}
				catch (Exception ex)
				{
					work.Error = ex;
				}
				// Set even after a failure, so the waiting caller is always released.
				work.Done.Set();
			}
		}

		protected override void Stop()
		{
			queue.CompleteAdding();
		}
	}
}
