// Stand-in for IDesign's BackgroundWorker (third-party, served by no registry): a worker thread
// whose completion, with the exception or result of the work, is raised on the creating thread,
// as System.ComponentModel.BackgroundWorker does, which it hands on to.
using System;

namespace IDesign.Threading
{
	public class DoWorkEventArgs : EventArgs
	{
		public readonly object Argument;
		public object Result { get; set; }

		public DoWorkEventArgs(object argument)
		{
			Argument = argument;
		}
	}

	public class RunWorkerCompletedEventArgs : EventArgs
	{
		public readonly Exception Error;
		public readonly object Result;

		public RunWorkerCompletedEventArgs(object result, Exception error)
		{
			Result = result;
			Error = error;
		}
	}

	public delegate void DoWorkEventHandler(object sender, DoWorkEventArgs e);

	public delegate void RunWorkerCompletedEventHandler(object sender, RunWorkerCompletedEventArgs e);

	public class BackgroundWorker
	{
		private readonly System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();

		public event DoWorkEventHandler DoWork;
		public event RunWorkerCompletedEventHandler RunWorkerCompleted;

		public BackgroundWorker()
		{
			worker.DoWork += delegate(object sender, System.ComponentModel.DoWorkEventArgs e)
			{
				DoWorkEventArgs args = new DoWorkEventArgs(e.Argument);
				if (DoWork != null)
					DoWork(this, args);
				e.Result = args.Result;
			};
			worker.RunWorkerCompleted += delegate(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
			{
				if (RunWorkerCompleted != null)
					RunWorkerCompleted(this, new RunWorkerCompletedEventArgs(e.Error == null ? e.Result : null, e.Error));
			};
		}

		public void RunWorkerAsync()
		{
			worker.RunWorkerAsync();
		}

		public void RunWorkerAsync(object argument)
		{
			worker.RunWorkerAsync(argument);
		}
	}
}
