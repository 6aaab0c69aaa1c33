using System;
using System.Windows.Forms;
using WelmeVio.Logging;

namespace WelmeVio
{
	/// <summary>
	/// Base of the product's programs: hooks the exception handlers, runs the set-up steps in
	/// order, shows the main form if there is one and always finalizes.
	/// </summary>
	public abstract class ExceptionCatchingProgram
	{
		public void Main()
		{
			Application.ThreadException += delegate(object sender, System.Threading.ThreadExceptionEventArgs e)
				{ HandleException(ExceptionCatchMethod.ThreadException, "Thread exception", e.Exception); };
			AppDomain.CurrentDomain.UnhandledException += delegate(object sender, UnhandledExceptionEventArgs e)
				{ HandleException(ExceptionCatchMethod.UnhandledException, "Unhandled exception", e.ExceptionObject); };

			try
			{
				PreInitialize();
				PostInitialize();
				Form mainForm = CreateMainForm();
				if (mainForm != null)
				{
					try
					{
						Application.Run(mainForm);
					}
					catch (ObjectDisposedException)
					{
						// Mono throws here when the form closed itself during Load.
						if (!mainForm.IsDisposed)
							throw;
					}
				}
			}
			finally
			{
				PostFinalize();
			}
		}

		protected abstract Form CreateMainForm();

		protected virtual void PreInitialize()
		{
		}

		protected virtual void PostInitialize()
		{
		}

		protected virtual void PostFinalize()
		{
		}

		protected virtual void HandleException(ExceptionCatchMethod method, string exceptionTypeDescription, object exceptionObject)
		{
			EventLog.AlternateLog(AppDomain.CurrentDomain.FriendlyName, string.Format("{0} ({1}): {2}", exceptionTypeDescription, method, exceptionObject));
		}
	}
}
