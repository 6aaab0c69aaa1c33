namespace WelmeVio.RSM.API
{
	/// <summary>
	/// Specifies which function failed for a given return value
	/// </summary>
	public enum CFunction
	{
		/// <summary>
		/// Represents that the Eject() function failed
		/// </summary>
		Eject,
		/// <summary>
		/// Represents that the Mount() function failed
		/// </summary>
		Mount,
		/// <summary>
		/// Represents that the Dismount() function failed
		/// </summary>
		Dismount,
		/// <summary>
		/// Represents that the OpenSession() function failed
		/// </summary>
		OpenSession,
		/// <summary>
		/// Represents that the CloseSession() function failed
		/// </summary>
		CloseSession,
		/// <summary>
		/// Represents that the GetGuids() function failed
		/// </summary>
		GetGuids,
		/// <summary>
		/// Represents that the AccessDoor() function failed
		/// </summary>
		AccessDoor,
		/// <summary>
		/// Represents that the Inventory() function failed
		/// </summary>
		Inventory,
		/// <summary>
		/// Represents that the Deallocate() function failed
		/// </summary>
		Deallocate,
		/// <summary>
		/// Represents that the MoveToPool() function failed
		/// </summary>
		MoveToPool,
		/// <summary>
		/// Represents that the Enable() function failed
		/// </summary>
		Enable,
		/// <summary>
		/// Represents that the Disable() function failed
		/// </summary>
		Disable,
		/// <summary>
		/// Represents that the GetInfo() function failed
		/// </summary>
		GetInfo,
		/// <summary>
		/// Represents that the GetMediaPoolName() function failed
		/// </summary>
		GetMediaPoolName
	};

	/// <summary>
	/// Summary description for APIErrors.
	/// </summary>
	public enum APIErrors
	{
		/// <summary>
		/// INVALID_HANDLE_VALUE is the session handle sentinel, not an error code; the other
		/// members are Win32 error numbers.
		/// </summary>
		INVALID_HANDLE_VALUE         = -1,
		 ERROR_INVALID_PARAMETER        =  87,
		 ERROR_INSUFFICIENT_BUFFER      =  122,
		  ERROR_INVALID_HANDLE           =  6,
		  ERROR_NOT_ENOUGH_MEMORY        =  8,
		  ERROR_BAD_FORMAT               =  11,
		  /// <summary>
		  /// Callers in this library compare results with the literal 0 rather than this member.
		  /// </summary>
		  ERROR_SUCCESS                  =  0,
		  /// <summary>
		  /// Mapped to RSMNoSuchTapeDriveException, RSMNoTapeInDriveException or
		  /// RSMNoSuchLibraryException depending on the caller.
		  /// </summary>
		  ERROR_OBJECT_NOT_FOUND         =  4312, 
		  ERROR_ACCESS_DENIED            =  5,
		  ERROR_BUSY                     =  170,
		  ERROR_DATABASE_FAILURE         =  4313,
		  ERROR_DATABASE_FULL            =  4314,
		  ERROR_INVALID_MEDIA_POOL       =  4302,
		  ERROR_INVALID_MEDIA            =  4300,
		  ERROR_INVALID_STATE            =  5023,
		  ERROR_MEDIA_INCOMPATIBLE       =  4315,
		  ERROR_WRITE_PROTECT            =  19,
		  ERROR_DEVICE_NOT_AVAILABLE     =  4319,
		  ERROR_INVALID_LIBRARY          =  4301,
		  ERROR_NOT_CONNECTED            =  2250,
		  ERROR_INVALID_OPERATION        =  4317,
		  ERROR_LIBRARY_OFFLINE          =  4305,
		  ERROR_MEDIA_NOT_AVAILABLE      =  4318,
		  ERROR_INVALID_COMPUTERNAME     =  1210,
		  ERROR_NO_NETWORK               =  1222,
		  ERROR_NOT_READY                =  21,
		  RPC_S_NO_INTERFACES            =  1817,
		  ERROR_MEDIA_OFFLINE            =  4304,
		  ERROR_TIMEOUT                  =  1460,
		  ERROR_RESOURCE_NOT_PRESENT     =  4316

	  
	}

	/// <summary>
	/// Summary description for LibRequestState.
	/// </summary>
	public enum LibRequestState
	{
		/// <summary>
		/// These enums mirror NTMS constants. The explicit values carry the meaning, not member
		/// order, so keep them when reordering.
		/// </summary>
		NTMS_LM_QUEUED     =  0,
		NTMS_LM_INPROCESS  =  1,
		NTMS_LM_PASSED     =  2,
		NTMS_LM_FAILED     =  3,
		NTMS_LM_INVALID    =  4,
		NTMS_LM_WAITING    =  5,
		NTMS_LM_DEFFERED   =  6
      
	}

	/// <summary>
	/// Summary description for NtmsAllocateOptions.
	/// </summary>
	public enum NtmsAllocateOptions
	{
		/// <summary>
		/// Separate bits (1, 2, 4), so options can be combined with |.
		/// </summary>
		NTMS_ALLOCATE_NEW                 =  0x00000001,
		NTMS_ALLOCATE_NEXT                =  0x00000002,
		NTMS_ALLOCATE_ERROR_IF_UNAVAILABLE =  0x00000004
	}

	/// <summary>
	/// Summary description for NtmsCreateOptions.
	/// </summary>
	public enum NtmsCreateOptions
	{
		NTMS_OPEN_EXISTING     =  0x00000001,
		NTMS_CREATE_NEW        =  0x00000002,
		/// <summary>
		/// Numerically equals NTMS_OPEN_EXISTING | NTMS_CREATE_NEW (1 | 2 = 3).
		/// </summary>
		NTMS_OPEN_ALWAYS       =  0x00000003
	}

	/// <summary>
	/// Summary description for NtmsDismountOptions.
	/// </summary>
	public enum NtmsDismountOptions
	{
		NTMS_DISMOUNT_DEFERRED = 0x00000001
	}

	/// <summary>
	/// Summary description for NtmsDrivestate.
	/// </summary>
	public enum NtmsDriveState
	{
		/// <summary>
		/// 3 and 4 have no member here; such a value cast from the service prints as a bare number.
		/// </summary>
		NTMS_DRIVESTATE_DISMOUNTED       =  0,
		NTMS_DRIVESTATE_MOUNTED          =  1,
		NTMS_DRIVESTATE_LOADED           =  2,
		NTMS_DRIVESTATE_UNLOADED         =  5,
		NTMS_DRIVESTATE_BEING_CLEANED    =  6,
		NTMS_DRIVESTATE_DISMOUNTABLE     =  7
	}

	/// <summary>
	/// Summary description for NtmsEjectOperation.
	/// </summary>
	public enum NtmsEjectOperation
	{
		NTMS_EJECT_START         =  0,
		NTMS_EJECT_STOP          =  1,
		NTMS_EJECT_QUEUE         =  2, 
		NTMS_EJECT_FORCE         =  3,
		NTMS_EJECT_IMMEDIATE     =  4,
		NTMS_EJECT_ASK_USER      =  5
	}

	/// <summary>
	/// Summary description for NtmsInjectOperation.
	/// </summary>
	public enum NtmsInjectOperation
	{
		NTMS_INJECT_START        =  0,
		NTMS_INJECT_STOP         =  1,
		NTMS_INJECT_RETRACT      =  2,
		NTMS_INJECT_STARTMANY    =  3
	}

	/// <summary>
	/// Summary description for NtmsInventoryMethod.
	/// </summary>
	public enum NtmsInventoryMethod
	{
		NTMS_INVENTORY_NONE      =  0,
		NTMS_INVENTORY_FAST      =  1,
		NTMS_INVENTORY_OMID      =  2,
		NTMS_INVENTORY_DEFAULT   =  3,
		NTMS_INVENTORY_SLOT      =  4,
		NTMS_INVENTORY_STOP      =  5,
		NTMS_INVENTORY_MAX       =  6
	}

	/// <summary>
	/// Type of a library as reported by the removable storage service.
	/// </summary>
	public enum NtmsLibraryType
	{
		/// <summary>
		/// LibraryType in Enums.cs copies these values, so changing one changes the other.
		/// </summary>
		NTMS_LIBRARYTYPE_UNKNOWN     =  0,
		NTMS_LIBRARYTYPE_OFFLINE     =  1,
		NTMS_LIBRARYTYPE_ONLINE      =  2,
		NTMS_LIBRARYTYPE_STANDALONE  =  3
	}

	/// <summary>
	/// Summary description for LocationType. The values are those of the same objects in
	/// NtmsObjectsTypes.
	/// </summary>
	public enum LocationType
	{
		NTMS_STORAGESLOT = 16,
		NTMS_DRIVE       = 5,
		NTMS_IEPORT      = 8
	}
}
