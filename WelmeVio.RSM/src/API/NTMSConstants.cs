/*
 * Turns APIErrors members into int constants, so a Win32 or NTMS result held as an int can be
 * compared with them or used as a case label; RSMWrapper checks results against ERROR_SUCCESS,
 * resizes its enumeration buffer on ERROR_INSUFFICIENT_BUFFER and reports a medium not found with
 * ERROR_OBJECT_NOT_FOUND.
 */
namespace WelmeVio.RSM.API
{
	/// <summary>
	/// The Win32 and NTMS result codes, as constants for switch labels.
	/// </summary>
	internal static class NTMSConstants
	{
		/// <summary>
		/// RSMWrapper.Check hands any result other than this to NTMSErrorHandler.
		/// </summary>
		public const int ERROR_SUCCESS = (int)APIErrors.ERROR_SUCCESS;
		public const int ERROR_ACCESS_DENIED = (int)APIErrors.ERROR_ACCESS_DENIED;
		public const int ERROR_BUSY = (int)APIErrors.ERROR_BUSY;
		public const int ERROR_DATABASE_FAILURE = (int)APIErrors.ERROR_DATABASE_FAILURE;
		public const int ERROR_DATABASE_FULL = (int)APIErrors.ERROR_DATABASE_FULL;
		public const int ERROR_DEVICE_NOT_AVAILABLE = (int)APIErrors.ERROR_DEVICE_NOT_AVAILABLE;
		/// <summary>
		/// A call given too small a buffer returns this, and RSMWrapper.Enumerate then retries once
		/// with the size it was told.
		/// </summary>
		public const int ERROR_INSUFFICIENT_BUFFER = (int)APIErrors.ERROR_INSUFFICIENT_BUFFER;
		public const int ERROR_INVALID_COMPUTERNAME = (int)APIErrors.ERROR_INVALID_COMPUTERNAME;
		/// <summary>
		/// Holds the same value as Constants.ERROR_INVALID_HANDLE, since both are taken from the
		/// same APIErrors member.
		/// </summary>
		public const int ERROR_INVALID_HANDLE = (int)APIErrors.ERROR_INVALID_HANDLE;
		public const int ERROR_INVALID_LIBRARY = (int)APIErrors.ERROR_INVALID_LIBRARY;
		public const int ERROR_INVALID_MEDIA = (int)APIErrors.ERROR_INVALID_MEDIA;
		public const int ERROR_INVALID_MEDIA_POOL = (int)APIErrors.ERROR_INVALID_MEDIA_POOL;
		public const int ERROR_INVALID_OPERATION = (int)APIErrors.ERROR_INVALID_OPERATION;
		public const int ERROR_INVALID_PARAMETER = (int)APIErrors.ERROR_INVALID_PARAMETER;
		public const int ERROR_INVALID_STATE = (int)APIErrors.ERROR_INVALID_STATE;
		public const int ERROR_LIBRARY_OFFLINE = (int)APIErrors.ERROR_LIBRARY_OFFLINE;
		public const int ERROR_MEDIA_INCOMPATIBLE = (int)APIErrors.ERROR_MEDIA_INCOMPATIBLE;
		public const int ERROR_MEDIA_NOT_AVAILABLE = (int)APIErrors.ERROR_MEDIA_NOT_AVAILABLE;
		public const int ERROR_MEDIA_OFFLINE = (int)APIErrors.ERROR_MEDIA_OFFLINE;
		public const int ERROR_NOT_CONNECTED = (int)APIErrors.ERROR_NOT_CONNECTED;
		public const int ERROR_NOT_ENOUGH_MEMORY = (int)APIErrors.ERROR_NOT_ENOUGH_MEMORY;
		public const int ERROR_NOT_READY = (int)APIErrors.ERROR_NOT_READY;
		public const int ERROR_NO_NETWORK = (int)APIErrors.ERROR_NO_NETWORK;
		public const int ERROR_OBJECT_NOT_FOUND = (int)APIErrors.ERROR_OBJECT_NOT_FOUND;
		public const int ERROR_TIMEOUT = (int)APIErrors.ERROR_TIMEOUT;
		public const int ERROR_WRITE_PROTECT = (int)APIErrors.ERROR_WRITE_PROTECT;
		public const int INVALID_HANDLE_VALUE = (int)APIErrors.INVALID_HANDLE_VALUE;
		public const int RPC_S_NO_INTERFACES = (int)APIErrors.RPC_S_NO_INTERFACES;
		/// <summary>
		/// The name differs from its source: this constant carries
		/// APIErrors.ERROR_RESOURCE_NOT_PRESENT, the code RSMBlockedException is raised with.
		/// </summary>
		public const int ERROR_RESOURCE_NOT_FOUND = (int)APIErrors.ERROR_RESOURCE_NOT_PRESENT;
	}
}
