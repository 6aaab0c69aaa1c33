using System;
using System.Runtime.InteropServices;

using WelmeVio.RSM.Exceptions;
using WelmeVio.Logging;
using WelmeVio.Globalization;
using WelmeVio.Settings;

namespace WelmeVio.RSM.API
{
	/// <summary>
	/// The localized settings below are loaded under this context when the type is initialized.
	/// </summary>
	[SettingContext("Dynamic text used when working with RSM, used mostly in event log messages")]
	internal class NTMSErrorHandler : ILoggable
	{
    /// <summary>
    /// Unknown Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string UnknownErrorText = "An unknown exception has occurred in the RSM Wrapper: ({0})";

    /// <summary>
    /// Unknown Exception (With System Exception text) Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string UnknownErrorTextWithException = "An exception has occurred in the RSM Wrapper: ({0})";

    /// <summary>
    /// Success Exception Event Log event text
    /// </summary>
    [LocalizedSetting]
    public static string SuccessText = "Operation completed successfully.";

    /// <summary>
    /// Access denied Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string AccessDeniedText = "NTMS_CONTROL_ACCESS to the library is denied. Other security errors are also possible, but they would indicate a security subsystem error. {0}";

    /// <summary>
    /// access denied title text
    /// </summary>
    [LocalizedSetting]
    public static string AccessDeniedTextTitle = "Access denied exception";

    /// <summary>
    /// Eject Busy Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string EjectBusyText = "More media was queued than slots available in the NTMS_IEPORT object. {0}";

    /// <summary>
    /// Default Busy Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string DefaultBusyText = "NTMS_USE_ACCESS to the object or its container is denied. ({0})";

    /// <summary>
    /// General and Set Operation State Database failure Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string DatabaseFailureText = "The database is inaccessible or damaged. ({0})";

    /// <summary>
    /// General and Set Operation State Database full Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string DatabaseFullText = "The database is full. ({0})";

    /// <summary>
    /// Device Not Available Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string DeviceNotAvailableText = "The library is disabled. ({0})";

    /// <summary>
    /// Get Guids Insufficient buffer Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string GetGuidsInsufficientBufferText = "The buffer size specified by lpdwListSize is too small for all the objects found. ({0})";

    /// <summary>
    /// Invalid Computer Name Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string InvalidComputerNameText = "An invalid computer name format was supplied. ({0})";

    /// <summary>
    /// Invalid Handle Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string InvalidHandleText = "The session handle is invalid or missing. ({0})";


    /// <summary>
    /// Invalid Library Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string InvalidLibraryText = "The library that contains the media is not valid. ({0})";

    /// <summary>
    /// Invalid Media Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string InvalidMediaText = "At least one of the specified media is not valid. ({0})";

    /// <summary>
    /// Invalid Media Pool Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string InvalidMediaPoolText = "The media pool supplied is invalid. ({0})";

    /// <summary>
    /// Eject invalid operation state Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string InvalidOperationEjectText = "A stop was performed on an invalid operation ID. ({0})";

    /// <summary>
    /// General invalid operation state Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string InvalidOperationDefaultText = "A function was performed on an invalid operation ID. ({0})";

    /// <summary>
    /// Eject invalid Parameter Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string InvalidParameterEjectText = "A library ID or operation ID pointer is missing. ({0})";


    /// <summary>
    /// GetInfo invalid Parameter Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string InvalidParameterGetInfoText = "The object ID or information structure is missing, or the object information size or object type is invalid. ({0})";

    /// <summary>
    /// Get Guids invalid Parameter Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string InvalidParameterGetGuidsText = "The lpdwListSize pointer is missing, or lpContainerId is an invalid container for the object type specified by dwType. ({0})";

    /// <summary>
    /// Open Session Eject invalid Parameter Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string InvalidParameterOpenSessionEjectText = "Invalid parameters were supplied when opening session. ({0})";

    /// <summary>
    /// General invalid Parameter Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string InvalidParameterDefaultText = "Invalid parameters were supplied to a function ({0})";

    /// <summary>
    /// Eject Library offline Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string LibraryOfflineText = "The library ID refers to an offline library that cannot eject media. ({0})";

    /// <summary>
    /// General Library offline Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string LibraryOfflineDefaultText = "The library ID refers to an offline library.  This function can not be performed ({0})";

    /// <summary>
    /// General Media Incompatible Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string MediaIncompatibleText = "Media Incompatible Exception. ({0})";

    /// <summary>
    /// General Media not Available Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string MediaNotAvailableText = "The media is disabled. ({0})";

    /// <summary>
    /// General No Network Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string NoNetworkText = "The network is not started or not available. ({0})";

    /// <summary>
    /// General Not Connected Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string NotConnectedText = "Unable to connect to the RSM service. ({0})";

    /// <summary>
    /// General Not enough memory Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string NotEnoughMemoryText = "An allocation failure occurred during processing. ({0})";

    /// <summary>
    /// General Not Ready Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string NotReadyText = "RSM service has not started. The application should wait and retry. ({0})";

    /// <summary>
    /// General object not found (get guids specific) Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string ObjectNotFoundGetGuidsText = "The GUID specified by lpContainerId is not the GUID of any container object in the database. ({0})";

    /// <summary>
    /// General object not found Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string ObjectNotFoundDefaultText = "The object ID is invalid. ({0})";

    /// <summary>
    /// General Write Protected Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string WriteProtectedText = "Media is write protected ({0})";

    /// <summary>
    /// Open Session did not get invalid handle Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string InvalidHandleOpenText = "RSM cannot open a session. ({0})";

    /// <summary>
    /// General Old Version Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string OldVersionText = "The service is using an older version of RSM than your application. ({0})";

    /// <summary>
    /// General Invalid State Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string InvalidStateText = "An unexpected media or device state occurred during dismount. ({0})";

    /// <summary>
    /// General Media offline Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string MediaOfflineText = "The specified media is offline. ({0})";

    /// <summary>
    /// General Time out Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string TimeoutText = "The time-out event expired while the application attempted to acquire one or more resources. ({0})";

    /// <summary>
    /// General Resource not found Restriction Exception Event Log event text
    /// </summary>
    [LocalizedSetting]
    public static string ResourceNotFoundText = "RSM error - resource not found - possible conflict with other backup software.";

    /// <summary>
    /// General Unknown Exception Event Log event text
    /// </summary>
    [LocalizedSetting, LocalizedSettingVerification(1)]
    public static string UnknownErrorString = "An unknown error has occurred in RSM. ({0})";

		/// <summary>
		/// error handler constructor
		/// </summary>
		internal NTMSErrorHandler()
		{
		}

    #region static constructor
    /// <summary>
    /// Field initializers run before this body, so each text first holds its English default and
    /// Load then replaces it with the localized setting. Because this is a static constructor, that
    /// happens before any handler method or text field is first used.
    /// </summary>
    static NTMSErrorHandler() { Settings.StaticSettings.Load(typeof(NTMSErrorHandler)); }
    #endregion

		/// <summary>
		/// Generic errorhandler For unknown or internal Exceptions
		/// </summary>
		/// <param name="exceptingFunction">The function where the error has occurred</param>
		internal static void ExceptionHandler(CFunction exceptingFunction)
		{
			// write the error to the event log

			EventLog.LogError(ErrorLevel.Medium, thisLogCategory.Category, thisLogCategory.UnknownRSMError, 
				String.Format(UnknownErrorText, exceptingFunction.ToString()));
				
			// This overload always throws, so a caller never continues past it. The event log gets
			// the localized text, but the exception message is fixed English.
			throw new ApplicationException("Unknown System Exception in RSMWrapper method" + exceptingFunction.ToString());
		}

		/// <summary>
		/// Generic errorhandler For unknown or internal Exceptions
		/// </summary>
		/// <param name="exceptingFunction">The function where the error has occurred</param>
		/// <param name="e">The exception that occurred</param>
		internal static void ExceptionHandler(CFunction exceptingFunction, Exception e)
		{

			// write the error to the event log
			EventLog.LogError(ErrorLevel.Medium, thisLogCategory.Category, thisLogCategory.UnknownRSMErrorWithException, 
				String.Format(UnknownErrorTextWithException, exceptingFunction.ToString()), e);
		}

		/// <summary>
		/// Handle the Resulting integer from HRESULT
		/// </summary>
		/// <param name="result">The HRESULT code from NTMSAPI.dll</param>
		/// <param name="callingFunction">the function that made the call to NTMS</param>
		internal static void ResultHandler(int result, CFunction callingFunction)
		{
			// Every section either throws or breaks, so the caller only gets control back for
			// ERROR_SUCCESS, for GetGuids with ERROR_INSUFFICIENT_BUFFER, or through the recursive
			// Win32 check below. Case labels must be distinct constants, so two NTMSConstants with
			// the same value would stop this from compiling.
			switch (result)
			{
					//peform action based on HReturn Value
				case NTMSConstants.ERROR_SUCCESS :
					// Success is logged as an event, not an error, on every call, and then the
					// method returns normally.
					EventLog.LogEvent(EventLevel.Medium, thisLogCategory.Category, SuccessText);
					break;			
				case NTMSConstants.ERROR_ACCESS_DENIED :
					// The listed labels share the default body, so every function gets the same
					// text. To give one function its own message, move its label into a separate
					// section.
					switch (callingFunction)
					{
						case CFunction.Eject:
						case CFunction.Mount:
						case CFunction.Dismount:
						default:
						{
							// write to the event log
							EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_ACCESS_DENIED,
								String.Format(AccessDeniedText, callingFunction.ToString()));
							// The log text is the localized template with the function name in
							// {0}. The exception message is a fixed English string, so changing
							// the setting does not change what callers catch.
							throw(new RSMException(result, "NTMS_CONTROL_ACCESS to the library is denied. Other security errors are also possible, but they would indicate a security subsystem error."));
					
						}

					}
				// Eject has its own text here. Every other function gets the NTMS_USE_ACCESS
				// wording.
				case NTMSConstants.ERROR_BUSY :
					switch (callingFunction)
					{
						case CFunction.Eject:
						{
							// write to the event log
							EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_BUSY,
								String.Format(EjectBusyText, callingFunction.ToString()));
							// Each inner section ends in a throw, which also satisfies C#'s rule
							// that a case cannot fall through into the next outer case.
							throw(new RSMException(result, "More media was queued than slots available in the NTMS_IEPORT object."));
						}
						default :
						{
							// write to the event log
							EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_BUSY,
								String.Format(DefaultBusyText, callingFunction.ToString()));
							throw(new RSMException(result, "NTMS_USE_ACCESS to the object or its container is denied."));
						}
					}
				// The stacked labels all reach one body, so the database-failure message is the
				// same for every function.
				case NTMSConstants.ERROR_DATABASE_FAILURE :
					switch (callingFunction)
					{
						case CFunction.Eject:
						case CFunction.Mount:
						case CFunction.Dismount:
						default:
						{
							// write to the event log
							EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_DATABASE_FAILURE,
								String.Format(DatabaseFailureText, callingFunction.ToString()));
							throw(new RSMException(result, "The database is inaccessible or damaged."));
					
						}

					}
				case NTMSConstants.ERROR_DATABASE_FULL :
					switch (callingFunction)
					{
						case CFunction.Eject:
						case CFunction.Mount:
						case CFunction.Dismount:
						default:
						{
							// write to the event log
							EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_DATABASE_FULL,
								String.Format(DatabaseFullText, callingFunction.ToString()));
							throw(new RSMException(result, "The database is full."));
						}
					}
				case NTMSConstants.ERROR_DEVICE_NOT_AVAILABLE :
					switch (callingFunction)
					{
						case CFunction.Eject:
						case CFunction.Mount:
						case CFunction.Dismount:
						default:
						{
							// write to the event log
							EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_DEVICE_NOT_AVAILABLE,
								String.Format(DeviceNotAvailableText, callingFunction.ToString()));
							throw(new RSMException(result, "The library is disabled."));
						}
					}
				// GetGuids only logs and returns normally, so its caller must deal with the short
				// buffer itself. Every other function throws.
				case NTMSConstants.ERROR_INSUFFICIENT_BUFFER :
					switch (callingFunction)
					{
						case CFunction.GetGuids:
						{
							// write to the event log
							EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_INSUFFICIENT_BUFFER,
								String.Format(GetGuidsInsufficientBufferText, callingFunction.ToString()));
							// This break only leaves the inner switch. The outer break below then
							// ends the method without an exception.
							break;
						}
						default:
						{
							// write to the event log
							EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_INSUFFICIENT_BUFFER,
								String.Format(GetGuidsInsufficientBufferText, callingFunction.ToString()));
							// The log reuses the GetGuids buffer text even for other functions.
							// Only the exception message is generic.
							throw(new RSMException (result, "The buffer size set for this function was too small"));
						}
					}
					// This is reached only from the GetGuids branch, because the default branch
					// always throws.
					break;
				case NTMSConstants.ERROR_INVALID_COMPUTERNAME :
					switch (callingFunction)
					{
						default:
						{
							// write to the event log
							EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_INVALID_COMPUTERNAME,
								String.Format(InvalidComputerNameText, callingFunction.ToString()));
							throw(new RSMException(result, "An invalid computer name format was supplied."));
						}
					}
				// For Eject and OpenSession, the code is checked again against the thread's last
				// Win32 error, unless that is this same code. Every other function throws right away.
				case NTMSConstants.ERROR_INVALID_HANDLE :
					switch (callingFunction)
					{
						case CFunction.Eject:
						case CFunction.OpenSession:
							// check the last win32 error
							int lastWin32Error = Marshal.GetLastWin32Error();
							if (lastWin32Error == result)
								goto default;
							ResultHandler(lastWin32Error, callingFunction);
							// If the recursive call returns without throwing, control reaches the
							// unknown-error log and throw below. So Eject and OpenSession never
							// return normally from this case.
							break;
						default:
							// write to the event log
							EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_INVALID_HANDLE,
								String.Format(InvalidHandleText, callingFunction.ToString()));
							throw(new RSMException(result, "The session handle is invalid or missing."));
					}
					// write to the eventlog...
					EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.UnknownRSMError,
						String.Format(UnknownErrorString, result, callingFunction.ToString()));
					// The unknown-error template's {0} receives the numeric result code.
					throw(new RSMException(result, "Unknown RSMWrapper Exception"));
				// This code and the next few have one message whatever the calling function. The
				// function name only appears in the log text.
				case NTMSConstants.ERROR_INVALID_LIBRARY :
					
					// write to the event log
					EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_INVALID_LIBRARY,
						String.Format(InvalidLibraryText, callingFunction.ToString()));
					throw(new RSMException(result, "The library that contains the media is not valid."));

				case NTMSConstants.ERROR_INVALID_MEDIA :
					
					// write to the event log
					EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_INVALID_MEDIA,
						String.Format(InvalidMediaText, callingFunction.ToString()));
					throw(new RSMException(result, "At least one of the specified media is not valid."));

				case NTMSConstants.ERROR_INVALID_MEDIA_POOL :
				
					// write to the event log
					EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_INVALID_MEDIA_POOL,
						String.Format(InvalidMediaPoolText, callingFunction.ToString()));
					throw(new RSMException(result, "The media pool supplied is invalid"));
				// Eject gets the stop-specific wording. All other functions get the general
				// invalid-operation text.
				case NTMSConstants.ERROR_INVALID_OPERATION :
					switch (callingFunction)
					{
						case CFunction.Eject:
						{
							// write to the event log
							EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_INVALID_OPERATION,
								String.Format(InvalidOperationEjectText, callingFunction.ToString()));
							throw(new RSMException(result, "A stop was performed on an invalid operation ID."));
						}
						default :
						{
							// write to the event log
							EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_INVALID_OPERATION,
								String.Format(InvalidOperationDefaultText, callingFunction.ToString()));
							throw(new RSMException(result, "A function was performed on an invalid operation ID."));
						}
					}
				// Eject, GetInfo, GetGuids and OpenSession each have their own explanation of the
				// bad parameter. Any other function falls to the generic text.
				case NTMSConstants.ERROR_INVALID_PARAMETER :
					switch (callingFunction)
					{
						case CFunction.Eject:
						{
							// write to the event log
							EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_INVALID_PARAMETER,
								String.Format(InvalidParameterEjectText, callingFunction.ToString()));
							throw(new RSMException(result, "A library ID or operation ID pointer is missing."));
						}
						case CFunction.GetInfo:
						{
							// write to the event log
							EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_INVALID_PARAMETER,
								String.Format(InvalidParameterGetInfoText, callingFunction.ToString()));
							throw(new RSMException(result, "The object ID or information structure is missing, or the object information size or object type is invalid."));
					
						}
						case CFunction.GetGuids:
						{
							// write to the event log
							EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_INVALID_PARAMETER,
								String.Format(InvalidParameterGetGuidsText, callingFunction.ToString()));
							throw(new RSMException(result, "The lpdwListSize pointer is missing, or lpContainerId is an invalid container for the object type specified by dwType."));
					
						}
						// OpenSession uses the text field named
						// InvalidParameterOpenSessionEjectText. Eject has its own branch above.
						case CFunction.OpenSession:
						{
							// write to the event log
							EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_INVALID_PARAMETER,
								String.Format(InvalidParameterOpenSessionEjectText, callingFunction.ToString()));
							throw(new RSMException(result, "Invalid parameters were supplied when opening session."));
					
						}
						default :
						{
							// write to the event log
							EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_INVALID_PARAMETER,
								String.Format(InvalidParameterDefaultText, callingFunction.ToString()));
							throw(new RSMException(result, "Invalid parameters were supplied to a function"));
						}
					}
				// Eject is told the library cannot eject media. Other functions get the general
				// offline text.
				case NTMSConstants.ERROR_LIBRARY_OFFLINE:
					switch (callingFunction)
					{
						case CFunction.Eject:
						{
							// write to the event log
							EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_LIBRARY_OFFLINE,
								String.Format(LibraryOfflineText, callingFunction.ToString()));
							throw(new RSMException(result, "The library ID refers to an offline library that cannot eject media."));
						}
						default :
						{
							// write to the event log
							EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_LIBRARY_OFFLINE,
								String.Format(LibraryOfflineDefaultText, callingFunction.ToString()));
							throw(new RSMException(result, "The library ID refers to an offline library.  This function can not be performed"));
						}
					}
				case NTMSConstants.ERROR_MEDIA_INCOMPATIBLE:
					// write to the event log
					EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_MEDIA_INCOMPATIBLE,
						String.Format(MediaIncompatibleText, callingFunction.ToString()));
					throw(new RSMException(result, "Media Incompatible Exception"));
				case NTMSConstants.ERROR_MEDIA_NOT_AVAILABLE:
					switch (callingFunction)
					{
						case CFunction.Eject:
						case CFunction.Mount:
						case CFunction.Dismount:
						default:
						{
							// write to the event log
							EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_MEDIA_NOT_AVAILABLE,
								String.Format(MediaNotAvailableText, callingFunction.ToString()));
							throw(new RSMException(result, "The media is disabled."));
						}
					}
				case NTMSConstants.ERROR_NO_NETWORK :
					// write to the event log
					EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_NO_NETWORK,
						String.Format(NoNetworkText, callingFunction.ToString()));
					throw(new RSMException(result, "The network is not started or not available."));
				case NTMSConstants.ERROR_NOT_CONNECTED :
					// write to the event log
					EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_NOT_CONNECTED,
						String.Format(NotConnectedText, callingFunction.ToString()));
					throw(new RSMException(result, "Unable to connect to the RSM service."));
				// GetGuids is listed with the others, but every label shares the default body. All
				// functions therefore log and throw the same allocation-failure message.
				case NTMSConstants.ERROR_NOT_ENOUGH_MEMORY :
					switch (callingFunction)
					{
						case CFunction.Eject:
						case CFunction.Mount:
						case CFunction.Dismount:						
						case CFunction.GetGuids :
						default:
						{
							// write to the event log
							EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_NOT_ENOUGH_MEMORY,
								String.Format(NotEnoughMemoryText, callingFunction.ToString()));
							throw(new RSMException(result, "An allocation failure occurred during processing."));
						}
					}
				case NTMSConstants.ERROR_NOT_READY :
					// write to the event log
					EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_NOT_READY,
						String.Format(NotReadyText, callingFunction.ToString()));
					throw(new RSMException(result, "RSM service has not started. The application should wait and retry."));
				// GetGuids reports the missing container GUID. Every other function is told that
				// the object ID is invalid.
				case NTMSConstants.ERROR_OBJECT_NOT_FOUND :
					switch (callingFunction)
					{
						case CFunction.GetGuids:
						{
							// write to the event log
							EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_OBJECT_NOT_FOUND,
								String.Format(ObjectNotFoundGetGuidsText, callingFunction.ToString()));
							throw(new RSMException(result, "The GUID specified by lpContainerId is not the GUID of any container object in the database."));
						}
						default:
						{
							// write to the event log
							EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_OBJECT_NOT_FOUND,
								String.Format(ObjectNotFoundDefaultText, callingFunction.ToString()));
							throw(new RSMException(result, "The object ID is invalid."));
						}
					}
				case NTMSConstants.ERROR_WRITE_PROTECT :
					// write to the event log
					EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_WRITE_PROTECT,
						String.Format(WriteProtectedText, callingFunction.ToString()));
					throw(new RSMException(result, "Media is write protected"));
				// This case is matched against the result code like every other constant here, and
				// it always throws.
				case NTMSConstants.INVALID_HANDLE_VALUE :
					// write to the event log
					EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.INVALID_HANDLE_VALUE,
						String.Format(InvalidHandleOpenText, callingFunction.ToString()));
					throw(new RSMException(result, "RSM cannot open a session."));
				case NTMSConstants.RPC_S_NO_INTERFACES :
					// write to the event log
					EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.RPC_S_NO_INTERFACES,
						String.Format(OldVersionText, callingFunction.ToString()));
					throw(new RSMException(result, "The service is using an older version of RSM than your application."));
				case NTMSConstants.ERROR_INVALID_STATE :
					switch (callingFunction)
					{
						case CFunction.Eject:
						case CFunction.Mount:
						case CFunction.Dismount:
						default:
						{
							// write to the event log event text
							EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_INVALID_STATE,
								String.Format(InvalidStateText, callingFunction.ToString()));
							throw(new RSMException(result, "An unexpected media or device state occurred during dismount."));
						}
					}
				case NTMSConstants.ERROR_MEDIA_OFFLINE:
					// write to the event log event text
					EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_MEDIA_OFFLINE,
						String.Format(MediaOfflineText, callingFunction.ToString()));
					throw(new RSMException(result, "The specified media is offline."));
				case NTMSConstants.ERROR_TIMEOUT:
						// write to the event log event text
						EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_TIMEOUT,
							String.Format(TimeoutText, callingFunction.ToString()));
						throw(new RSMException(result, "The time-out event expired while the application attempted to acquire one or more resources."));
				// This throws RSMBlockedException rather than RSMException, so callers can catch
				// this condition separately. The text has no placeholder and is not formatted, so
				// neither the code nor the function name is logged.
				case NTMSConstants.ERROR_RESOURCE_NOT_FOUND:
					// write to the event log event text
					EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.ERROR_RESOURCE_NOT_FOUND, ResourceNotFoundText);
					throw(new RSMBlockedException(ResourceNotFoundText));

				// An unlisted code is logged with its numeric value in {0} and thrown as an
				// RSMException carrying that code, so it is never silently ignored.
				default :
					//shouldnt ever get here...
					// write to the eventlog...
					EventLog.LogDebug(thisLogCategory.Category, thisLogCategory.UnknownRSMError,
						String.Format(UnknownErrorString, result, callingFunction.ToString()));
					
					throw(new RSMException(result, "Unknown RSMWrapper Exception"));

			}
		}

    #region ILoggable
    /// <summary>
    /// The explicit interface member returns the same object as the public property, so ILoggable
    /// users and direct callers see one category.
    /// </summary>
    ILogCategory ILoggable.LogCategory { get { return LogCategory; } }
    public RSMLC LogCategory { get { return thisLogCategory; } }
    #endregion
    #region should really be local and static but VS.NET doesnt get it....
    /// <summary>
    /// Each read builds a new RSMLC, so every log call above works on a fresh instance and no
    /// category state carries over between calls.
    /// </summary>
    private static RSMLC thisLogCategory { get { return new RSMLC(); } }
    #endregion

	}
}
