using System;

namespace WelmeVio.RSM.API
{
	/// <summary>
	/// Flags for mounting media.
	/// </summary>
	[Flags]
	public enum NtmsMountOptions
	{
		/// <summary>
		/// If a  media is not available (not in a drive), an error is returned immediately.
		/// </summary>
		NTMS_MOUNT_ERROR_NOT_AVAILABLE = 4,
		/// <summary>
		/// If a  media is not available (not in a drive), an error is returned immediately.
		/// </summary>
		NTMS_MOUNT_ERROR_IF_UNAVAILABLE = 4,
		/// <summary>
		/// If the media is in an offline state, an error is returned.
		/// </summary>
		NTMS_MOUNT_ERROR_OFFLINE = 8,
		/// <summary>
		/// If the media is in an offline state, an error is returned.
		/// </summary>
		NTMS_MOUNT_ERROR_IF_OFFLINE = 8,
		/// <summary>
		/// Media is mounted to the drive specified by mediaMountDrive when it is mounted.
		/// </summary>
		NTMS_MOUNT_SPECIFIC_DRIVE = 16,
		/// <summary>
		/// If mount is waiting to complete, specifies mount operation to return immediately rather than waiting for assignment to drive.
		/// On successful completion, the ntmsLibRequest should be inspected to determine the state of the mount (complete, waiting or failed).
		/// </summary>
		NTMS_MOUNT_NOWAIT = 32,
		/// <summary>
		/// Mount Read
		/// </summary>
		NTMS_MOUNT_READ = 1,
		/// <summary>
		/// Mount Write.
		/// </summary>
		NTMS_MOUNT_WRITE = 2,

	}

	/// <summary>
	/// NTMS_PRIORITY_DEFAULT and NTMS_PRIORITY_NORMAL share the value 0, so a stored priority
	/// cannot tell them apart, and ToString returns only one of the two names. An uninitialized
	/// field of this type also reads as 0. The named levels are signed and run from -15 to 15, so
	/// the values are kept exactly as given rather than renumbered.
	/// </summary>
	public enum NtmsMountPriority
	{
		/// <summary>
		/// Use the priority associated with the application that requested the mount.
		/// </summary>
		NTMS_PRIORITY_DEFAULT = 0,

		/// <summary>
		/// See description of NTMS_PRIORITY_HIGH
		/// </summary>
		NTMS_PRIORITY_HIGHEST = 15,

		/// <summary>
		/// Mount is added to a position in the queue immediately after any higher-priority ntmsLibRequests and before
		/// any ntmsLibRequests with NTMS_PRIORITY_NORMAL.
		/// </summary>
		/// <remarks>
		/// This priority is recommended for mount requests associated with user actions requiring immediate response.
		/// Excessive use of the NTMS_PRIORITY_HIGHEST or NTMS_PRIORITY_HIGH priority levels may lead to starvation of ntmsLibRequests
		/// with lower priority. Applications specifying NTMS_PRIORITY_HIGHEST or NTMS_PRIORITY_HIGH priorities should verify
		/// that NTMS_ERROR_PRIORITY_TOO_HIGH is not returned when a mount is requested. Note that if an application specifies
		/// this priority level and does not have adequate privileges to initiate a high-priority mount, the ntmsLibRequests will
		/// be accepted but scheduled at the default priority level.
		/// </remarks>
		NTMS_PRIORITY_HIGH = 8,


		/// <summary>
		/// Mount is added to the end of the queue of ntmsLibRequests with equal priorities.
		/// </summary>
		/// <remarks>
		/// If the mount cannot immediately be satisfied, the library ntmsLibRequests is added to the library ntmsLibRequests queue after any
		/// ntmsLibRequests with higher or equal priority levels.
		/// </remarks>
		NTMS_PRIORITY_NORMAL = 0,


		/// <summary>
		/// Mount is added to the queue of ntmsLibRequests after any requests with equal or higher library ntmsLibRequests priorities.
		/// </summary>
		/// <remarks>
		/// This level of priority may be used by applications that do not require immediate response times. Operations
		/// such as library inventory are typical uses of this priority level.
		/// </remarks>
		NTMS_PRIORITY_LOW = -8,


		/// <summary>
		/// Use if mount is the lowest-priority operation required by an application.
		/// </summary>
		/// <remarks>
		/// This may be used by some backup applications to indicate a ntmsLibRequests for mount of media for OBR purposes.
		/// </remarks>
		NTMS_PRIORITY_LOWEST = -15
	}


	/// <summary>
	/// The numbers are explicit, 0 to 4, so they match the slot state values of the
	/// removable-storage service. A default-initialized field reads as NTMS_SLOTSTATE_UNKNOWN, not
	/// as empty.
	/// </summary>
	public enum NtmsSlotState
	{
		/// <summary>
		/// NTMS does not know whether the media is present in the slot or not.
		/// </summary>
		NTMS_SLOTSTATE_UNKNOWN = 0, 

		/// <summary>
		/// Media is in the slot.
		/// </summary>
		NTMS_SLOTSTATE_FULL = 1,

		/// <summary>
		/// The slot is empty.
		/// </summary>
		NTMS_SLOTSTATE_EMPTY = 2,

		/// <summary>
		/// The slot has been abandoned. Its contents (media, if any) is considered lost.
		/// </summary>
		NTMS_SLOTSTATE_NOTPRESENT= 3,

		/// <summary>
		/// Media might be located in the slot, but the library is not able to determine that until its inventory is updated.
		/// </summary>
		NTMS_SLOTSTATE_NEEDSINVENTORY = 4
	}

	/// <summary>
	/// No member has an explicit value, so each takes its position, starting at NTMS_UNKNOWN = 0.
	/// For example, NTMS_DRIVE is 5 and NTMS_STORAGESLOT is 16. Inserting, removing or reordering a
	/// member shifts every value after it.
	/// </summary>
	public enum NtmsObjectsTypes
	{
		/// <summary>
		/// The type of object is unknown.
		/// </summary>
		NTMS_UNKNOWN,

		/// <summary>
		/// An object that has no valid type.
		/// </summary>
		NTMS_OBJECTNTMS_OBJECT,

		/// <summary>
		/// A changer that stores the media in the library.
		/// </summary>
		NTMS_CHANGER,

		/// <summary>
		/// A created changer type.
		/// </summary>
		NTMS_CHANGER_TYPE,

		/// <summary>
		/// A computer that is visible on the network.
		/// A computer also contains one or more DMS-Services.
		/// </summary>
		NTMS_COMPUTER, // also known as NTMS_SERVER

		/// <summary>
		/// A drive device that reads and writes media in the library.
		/// </summary>
		NTMS_DRIVE,

		/// <summary>
		/// A created drive type.
		/// </summary>
		NTMS_DRIVE_TYPE,

		/// <summary>
		/// The portion of the changer that moves media between the library and external environment.
		/// </summary>
		NTMS_IEDOOR,

		/// <summary>
		/// The portion of the changer that moves media between the library and external environment.
		/// </summary>
		NTMS_IEPORT,

		/// <summary>
		/// The library of changers and drives in the system.
		/// </summary>
		NTMS_LIBRARY,

		/// <summary>
		/// Used to schedule a drive load or unload within a library.
		/// </summary>
		NTMS_LIBREQUEST,

		/// <summary>
		/// A logical representation of a piece of media in a storage slot or a drive.
		/// </summary>
		NTMS_LOGICAL_MEDIA,

		/// <summary>
		/// A group of logical media having similar attributes.
		/// </summary>
		NTMS_MEDIA_POOL,

		/// <summary>
		/// A created media type.
		/// </summary>
		NTMS_MEDIA_TYPE,

		/// <summary>
		/// A subset of a physical media.
		/// </summary>
		NTMS_PARTITION,

		/// <summary>
		/// A physical representation of a piece of media.
		/// </summary>
		NTMS_PHYSICAL_MEDIA,

		/// <summary>
		/// A location for physical media in a library.
		/// </summary>
		NTMS_STORAGESLOT,

		/// <summary>
		/// Operator intervention is required before media can be located or the operation can be completed.
		/// </summary>
		NTMS_OPREQUEST,

		/// <summary>
		/// As the last member, this one implicitly takes the value 18. New members can only be
		/// appended after it without changing any earlier value.
		/// </summary>
		NTMS_UI_DESTINATION
	}

	/// <summary>
	/// The values are explicit and not contiguous, and there is no [Flags] attribute, so casting
	/// any other integer gives an unnamed value rather than an error. A default-initialized field
	/// reads as NTMS_READY.
	/// </summary>
	public enum OperationalState
	{
		NTMS_READY = 0,

		/// <summary>
		/// The value jumps from 0 to 20 here, so the states cannot be walked with a counter or
		/// treated as an ordered range.
		/// </summary>
		NTMS_NEEDS_SERVICE = 20,

		NTMS_NOT_PRESENT = 21
	}
	
	/// <summary>
	/// Identifies the type of a media pool.
	/// </summary>
	public enum PoolTypeEnum 
	{

		/// <summary>
		/// A media pool that does not have a valid type.
		/// </summary>
		pteUnknown = 0,

		/// <summary>
		/// A scratch media pool.
		/// Scratch tapes can be safely overwritten, because they do not contain valid data.
		/// Media from this pool will be “moved” for any applications that use it. Media management
		/// ensures that they are the appropriate type but moves the medium to any application’s pool.
		/// </summary>
		pteScratch,

		/// <summary>
		/// A media pool for tape from other organizations.
		/// Foreign tapes should not be overwritten.
		/// Media from this pool will be consumed by the application and moved into the application’s pool.
		/// </summary>
		pteForeign,

		/// <summary>
		/// A media pool for tapes that were used by Removable Storage 2000, but which are not now
		/// recognized as being part there of. For example, they might have been in the slots of a library
		/// associated with an application or they contain data that was used in an application. Media in this pool must
		/// be identified before it can be deleted.
		/// </summary>
		pteImport,

		/// <summary>
		/// A media pool with tapes that are used by an application.
		/// Application  tapes include data that should not be lost or reused.
		/// </summary>
		pteApplication = 1000

	}

}
