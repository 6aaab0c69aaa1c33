/*
 * Supplies the log category "RSM" and, as properties, the sub-category names of its messages; each
 * property returns a string literal.
 */
using WelmeVio.Logging;

namespace WelmeVio.RSM
{
	/// <summary>
	/// The log category of Removable Storage, and the sub-categories its messages are logged under.
	/// </summary>
	public class RSMLC : ILogCategory
	{
		/// <summary>
		/// Only this member returns a string different from its own property name.
		/// </summary>
		public string Category { get { return "RSM"; } }
		/// <summary>
		/// These two sub-categories name no single result code, unlike the ERROR_ ones that follow.
		/// </summary>
		public string UnknownRSMError { get { return "UnknownRSMError"; } }
		public string UnknownRSMErrorWithException { get { return "UnknownRSMErrorWithException"; } }
		/// <summary>
		/// Each name from here to RPC_S_NO_INTERFACES is also a constant in NTMSConstants, which
		/// has ERROR_SUCCESS besides, so a result code has a sub-category of the same name; a code
		/// added there has none until a property is added here.
		/// </summary>
		public string ERROR_ACCESS_DENIED { get { return "ERROR_ACCESS_DENIED"; } }
		public string ERROR_BUSY { get { return "ERROR_BUSY"; } }
		public string ERROR_DATABASE_FAILURE { get { return "ERROR_DATABASE_FAILURE"; } }
		public string ERROR_DATABASE_FULL { get { return "ERROR_DATABASE_FULL"; } }
		public string ERROR_DEVICE_NOT_AVAILABLE { get { return "ERROR_DEVICE_NOT_AVAILABLE"; } }
		public string ERROR_INSUFFICIENT_BUFFER { get { return "ERROR_INSUFFICIENT_BUFFER"; } }
		public string ERROR_INVALID_COMPUTERNAME { get { return "ERROR_INVALID_COMPUTERNAME"; } }
		public string ERROR_INVALID_HANDLE { get { return "ERROR_INVALID_HANDLE"; } }
		public string ERROR_INVALID_LIBRARY { get { return "ERROR_INVALID_LIBRARY"; } }
		public string ERROR_INVALID_MEDIA { get { return "ERROR_INVALID_MEDIA"; } }
		public string ERROR_INVALID_MEDIA_POOL { get { return "ERROR_INVALID_MEDIA_POOL"; } }
		public string ERROR_INVALID_OPERATION { get { return "ERROR_INVALID_OPERATION"; } }
		public string ERROR_INVALID_PARAMETER { get { return "ERROR_INVALID_PARAMETER"; } }
		public string ERROR_INVALID_STATE { get { return "ERROR_INVALID_STATE"; } }
		public string ERROR_LIBRARY_OFFLINE { get { return "ERROR_LIBRARY_OFFLINE"; } }
		public string ERROR_MEDIA_INCOMPATIBLE { get { return "ERROR_MEDIA_INCOMPATIBLE"; } }
		public string ERROR_MEDIA_NOT_AVAILABLE { get { return "ERROR_MEDIA_NOT_AVAILABLE"; } }
		public string ERROR_MEDIA_OFFLINE { get { return "ERROR_MEDIA_OFFLINE"; } }
		public string ERROR_NOT_CONNECTED { get { return "ERROR_NOT_CONNECTED"; } }
		public string ERROR_NOT_ENOUGH_MEMORY { get { return "ERROR_NOT_ENOUGH_MEMORY"; } }
		public string ERROR_NOT_READY { get { return "ERROR_NOT_READY"; } }
		public string ERROR_NO_NETWORK { get { return "ERROR_NO_NETWORK"; } }
		public string ERROR_OBJECT_NOT_FOUND { get { return "ERROR_OBJECT_NOT_FOUND"; } }
		/// <summary>
		/// Spelled like NTMSConstants.ERROR_RESOURCE_NOT_FOUND, whose value comes from
		/// APIErrors.ERROR_RESOURCE_NOT_PRESENT; search for either name when tracing it.
		/// </summary>
		public string ERROR_RESOURCE_NOT_FOUND { get { return "ERROR_RESOURCE_NOT_FOUND"; } }
		public string ERROR_TIMEOUT { get { return "ERROR_TIMEOUT"; } }
		public string ERROR_WRITE_PROTECT { get { return "ERROR_WRITE_PROTECT"; } }
		/// <summary>
		/// INVALID_HANDLE_VALUE and RPC_S_NO_INTERFACES lack the ERROR_ prefix in NTMSConstants as
		/// well, so the names still match.
		/// </summary>
		public string INVALID_HANDLE_VALUE { get { return "INVALID_HANDLE_VALUE"; } }
		public string RPC_S_NO_INTERFACES { get { return "RPC_S_NO_INTERFACES"; } }
		/// <summary>
		/// The remaining names match no result code in NTMSConstants.
		/// </summary>
		public string DuplicateLibraryName { get { return "DuplicateLibraryName"; } }
		public string NoLibraryFound { get { return "NoLibraryFound"; } }
		public string ErrorCantEjectByName { get { return "ErrorCantEjectByName"; } }
		public string ErrorCantEjectEmptyGuid { get { return "ErrorCantEjectEmptyGuid"; } }
		public string ErrorCantFindPartition { get { return "ErrorCantFindPartition"; } }
		public string ErrorMultiplePartitions { get { return "ErrorMultiplePartitions"; } }
		public string ErrorCouldNotCloseSession { get { return "ErrorCouldNotCloseSession"; } }
		public string ErrorGetUsageFailed { get { return "ErrorGetUsageFailed"; } }
		public string ErrorRetensionFailed { get { return "ErrorRetensionFailed"; } }
		/// <summary>
		/// Each literal is separate from its property name, so renaming a property leaves what is
		/// logged unchanged until the string is edited too.
		/// </summary>
		public string FailedToFindFreeMediaPool { get { return "FailedToFindFreeMediaPool"; } }
		public string FailedToMoveToPool { get { return "FailedToMoveToPool"; } }
		public string GuidEmpty { get { return "GuidEmpty"; } }
		public string PoolsNotFound { get { return "PoolsNotFound"; } }
	}
}
