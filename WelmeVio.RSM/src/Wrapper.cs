using System;
using WelmeVio.Settings;
using WelmeVio.RSM.API;
using WelmeVio.RSM.Exceptions;
using WelmeVio.Logging;
using WelmeVio.Globalization;

namespace WelmeVio.RSM
{
	[SettingContext("Dynamic text used when working with RSM, used mostly in event log messages",
		"")]
	internal class Wrapper : LoggingBase 
  , ILoggable 
	{
		private const int OPEN_SESSION_WAIT = 5000; // Currently, wait 5 seconds to initialize session
		/// <summary>
		/// Must stay below OPEN_SESSION_WAIT. Tries is 5000 / 100 = 50 and attempts 0 through 50
		/// run, so up to 51 tries with a 100 ms sleep each, about 5.1 s. A larger value makes Tries
		/// 0, allowing one try.
		/// </summary>
		private const int OPEN_SESSION_TIME_BETWEEN_ATTEMPTS = 100; // Needs to be smaller than wait
        		
		internal int sessionHandle;
		[LocalizedSetting, LocalizedSettingVerification(1)]
		public static string SessionOpenText = "RSM session successfully opened - {0}";
		[LocalizedSetting, LocalizedSettingVerification(1)]
		public static string CouldNotCloseText = "RSM session {0} could not be closed.";
		[LocalizedSetting, LocalizedSettingVerification(1)]
		public static string CloseSuccessText = "RSM session {0} successfully closed.";
		internal string applicationName;
		
		static Wrapper()
		{
			StaticSettings.Load(typeof(Wrapper));
		}

		internal Wrapper()
		{
			this.OpenSession(RSMSession.APPLICATION_NAME);
		}

		/// <summary>
		/// Exceptions are swallowed because one escaping a finalizer ends the process.
		/// </summary>
		~Wrapper()
		{
			try
			{
				CloseSession();
			}
			catch{}
		}

		#region API Wrapper functions
        	/// <summary>
        	/// Throws RSMException with code -2 when the service is disabled or its startup type
        	/// can't be read. The first catch keeps the disabled message from being rewrapped by
        	/// the general catch.
        	/// </summary>
        	internal void OpenSession(string appName)
		{
			// Check the status of the service
			try
			{
				if (RSMService.GetStartupType(RSMServiceType.RSM) == "Disabled")
				{
					throw new RSMException(-2, "The Removable Storage Service is disabled.  Please set the service to manual and try again."); 
				}
			}
			catch(RSMException e)
			{
				throw e;
			}
			catch(Exception e)
			{
				throw new RSMException(-2, "The Removable Storage Service is disabled or not installed.  Please set the service to manual and try again. " + e.Message);
			}
			// If the service isn't disabled, set up a valid Session!

            		int Tries = OPEN_SESSION_WAIT / OPEN_SESSION_TIME_BETWEEN_ATTEMPTS;
			sessionHandle = -1;
			int attempt = 0;
			Exception e2 = null;
			// Stops at the first valid handle; the 100 ms sleep runs after every try, including
			// the successful one.
			while (sessionHandle == (int)APIErrors.INVALID_HANDLE_VALUE && attempt <= Tries)
			{
				e2 = null;
				try
				{
					sessionHandle = Calls.OpenNtmsSession(null, appName, 0);
				}
				catch(Exception e)
				{
					e2 = e;
				}
				System.Threading.Thread.Sleep(OPEN_SESSION_TIME_BETWEEN_ATTEMPTS);
				attempt++;
				try
				{
					// Pumps pending window messages on a thread with a message loop, so the UI
					// keeps responding during the retries; failures here are ignored.
					if (System.Windows.Forms.Application.MessageLoop)
					{
						System.Windows.Forms.Application.DoEvents();
					}
				}
				catch
				{ }
			}
			
            		// e2 is cleared at the start of each try, so only an exception from the final
            		// try, or a final try that returned no valid handle, reaches the error handler.
            		if (e2 != null || sessionHandle == (int)APIErrors.INVALID_HANDLE_VALUE)
			{
				NTMSErrorHandler.ResultHandler(sessionHandle, CFunction.OpenSession);
			}
			else
			{
				if (sessionHandle != (int)APIErrors.INVALID_HANDLE_VALUE)
				{
					LogEvent(EventLevel.Information, string.Format(SessionOpenText,sessionHandle.ToString()));
				}
			}
			this.applicationName = appName;
		}

        	/// <summary>
        	/// Returns 0 without a call when no session is open. A successful close resets the
        	/// handle, so a later call such as the finalizer's does nothing; a failed close keeps
        	/// it.
        	/// </summary>
        	internal int CloseSession()
		{
			int hr = 0;
			if (this.sessionHandle == (int)APIErrors.INVALID_HANDLE_VALUE)
				return 0;
			hr = Calls.CloseNtmsSession(this.sessionHandle);
			if (hr == 0)
			{
				LogEvent(EventLevel.Information, string.Format(CloseSuccessText, sessionHandle.ToString()));
				sessionHandle = (int)APIErrors.INVALID_HANDLE_VALUE;
			}
			else
			{
				LogError(ErrorLevel.Debug, LogCategory.ErrorCouldNotCloseSession, string.Format(CouldNotCloseText, sessionHandle.ToString()));
			}
			return hr;
		}
		#endregion
        
		#region ILoggable Members
		ILogCategory WelmeVio.Logging.ILoggable.LogCategory
		{
			get
			{
				return this.LogCategory;
			}
		}

		/// <summary>
		/// Provides an RSMLC object that can be used to access all of
		/// the subcategory values required for logging.
		/// </summary>
		public RSMLC LogCategory
		{
			get
			{
				return thisLogCategory;
			}
		}

		/// <summary>
		/// Very simple way to create a new instance each time you want
		/// an RSMLC object.
		/// </summary>
		private static RSMLC thisLogCategory
		{
			get
			{
				return new RSMLC();
			}
		}
		#endregion
	}
}
