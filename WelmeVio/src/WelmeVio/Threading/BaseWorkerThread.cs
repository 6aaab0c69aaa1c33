using System.Threading;

namespace WelmeVio.Threading
{
	/// <summary>
	/// A background thread that runs until it is killed.
	/// </summary>
	public abstract class BaseWorkerThread
	{
		private Thread thread;

		protected void StartThread()
		{
			thread = new Thread(Run);
			thread.IsBackground = true;
			thread.Name = GetType().Name;
			thread.Start();
		}

		/// <summary>
		/// The thread's work; returns once Stop was called.
		/// </summary>
		protected abstract void Run();

		/// <summary>
		/// Asks Run to return.
		/// </summary>
		protected abstract void Stop();

		/// <summary>
		/// Stops the thread and waits for it; killing twice does no harm.
		/// </summary>
		public void Kill()
		{
			Stop();
			if (thread != null && thread != Thread.CurrentThread)
				thread.Join();
		}
	}
}
