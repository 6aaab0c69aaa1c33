/*
 * Wraps one tape drive known to the removable storage service. The constructor reads a DriveInfo
 * through its own RSMWrapper session, and the properties read that snapshot until RefreshInfo
 * replaces it. Library-level work (inventory, eject, dismount, library lookup, waiting) goes
 * through the session, and waits target the library recorded in the snapshot. Direct tape I/O
 * (retension, writing an MTF header, measuring usage) opens a TapeAPI on the drive's Win32 device
 * name and closes it in a finally block. PrepareTape chains these steps: inventory, wait, find the
 * loaded tape, free it, eject it.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Threading;
using WelmeVio.RSM.API;
using WelmeVio.RSM.Exceptions;
using WelmeVio.Logging;
using WelmeVio.Settings;
using WelmeVio.Globalization;

namespace WelmeVio.RSM
{
	[Serializable()]
	[SettingContext("Dynamic text used when working with RSM, used mostly in event log messages",
		"")]
	public class TapeDrive : LoggingBase, ILoggable
	{
		/// <summary>
		/// PrepareTape passes this to WaitForCompletion(int), whose parameter is in milliseconds.
		/// </summary>
		private const int INVENTORY_WAIT_TIME = 120;

		[LocalizedSetting]
		public static string RetensionFailedText = "Retension failed.";
		[LocalizedSetting]
		public static string GetUsageFailedText = "Get usage failed, could not rewind/forward tape.";
		[LocalizedSetting]
		public static string GetUsageFailedText2 = "Get usage failed, capacity returned was <= 0";
		[LocalizedSetting]
		public static string GetUsageFailedText3 = "Get usage failed due to an exception.";
		[LocalizedSetting, LocalizedSettingVerification(4)]
		private static string GetUsageDetailsText = " Capacity = {0}, Absolute position = {1}, Blocksize = {2}, Remaining = {3}";
		[LocalizedSetting, LocalizedSettingVerification(1)]
		public static string AttemptingGetUsageText = "Attempting to get usage for tape in {0}...";
		[LocalizedSetting]
		public static string AttemptingPrepareTapeText = "Attempting to prepare tape...";
		[LocalizedSetting]
		public static string SucceededText = "Operation succeeded";
		[LocalizedSetting, LocalizedSettingVerification(1)]
		public static string InventoryResultText = "Preliminary inventory result = {0}...";
		[LocalizedSetting]
		public static string GetTapeInDriveText = "Attempting to get tape in drive...";
		[LocalizedSetting, LocalizedSettingVerification(1)]
		public static string FoundTapeInDriveText = "Successfully found tape {0}";

        	/// <summary>
        	/// Only the constructor and RefreshInfo set info; guid is the drive's own GUID and is
        	/// passed to every session call that targets the drive.
        	/// </summary>
        	private DriveInfo info;
		private RSMWrapper mySession;
		private System.Guid guid;

		static TapeDrive()
		{
			StaticSettings.Load(typeof(TapeDrive));
		}


		#region Constructors
		/// <summary>
		/// A not-found error becomes RSMNoSuchTapeDriveException, which Tape.WaitForCompletion
		/// catches; other RSMExceptions are rethrown with their stack. guid is set only after the
		/// lookup succeeds.
		/// </summary>
		public TapeDrive(System.Guid tapeDriveGuid)
		{
			mySession = new RSMWrapper(true);
			try
			{
				this.info = mySession.GetDriveInfoByGuid(tapeDriveGuid);
			}
			catch (RSMException RSMe)
			{
				if (RSMe.ErrorCode == (int)APIErrors.ERROR_OBJECT_NOT_FOUND)
				{
					throw new RSMNoSuchTapeDriveException(RSMe);
				}
				else
				{
					throw;
				}
			}
			this.guid = tapeDriveGuid;
		}

		/// <summary>
		/// Builds an instance with an empty DriveInfo and Guid.Empty, still opening a session.
		/// </summary>
		private TapeDrive()
		{
			mySession = new RSMWrapper(true);
			this.info = new DriveInfo();
			this.guid = Guid.Empty;
		}

		#endregion

		#region Class Properties

		public System.Guid Guid
		{
			get
			{
				return guid;
			}
		}

		/// <summary>
		/// The text name of the drive (normally, the SCSI device name)
		/// </summary>
		public string Name
		{
			get
			{
				return info.SzName;
			}
		}
            
		/// <summary>
		/// Win32 device name of drive.
		/// </summary>
		public string DeviceName
		{
			get
			{
				return info.SzDeviceName;
			}
		}

		/// <summary>
		/// The library recorded in the snapshot; both WaitForCompletion overloads here and
		/// Tape.WaitForCompletion wait on it.
		/// </summary>
		internal System.Guid LibraryGuid
		{
			get
			{
				return info.Library;
			}
		}

		/// <summary>
		/// True if the drive has been disabled, false if it is enabled
		/// </summary>
		public bool Enabled
		{
			get
			{
				return info.Enabled;
			}
		}

		/// <summary>
		/// Boolean of whether or not tape drive is seen
		/// </summary>
		public bool IsPresent
		{
			get
			{
				// True only for operational state 0 or NTMS_NEEDS_SERVICE; every other state
				// counts as not present.
				return (((int)info.dwOperationalState == 0)
					|| info.dwOperationalState == OperationalState.NTMS_NEEDS_SERVICE);
			}
		}

		#endregion

		#region Class Methods

		/// <summary>
		/// Any exception is swallowed and the previous snapshot kept, so after a failed refresh the
		/// properties still show the old values.
		/// </summary>
		public void RefreshInfo()
		{
			try
			{
				info = mySession.GetDriveInfoByGuid(guid);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Summary description for GetTapeDrives.
		/// </summary>
		public static TapeDrive[] GetTapeDrives()
		{
			// Concatenates the drives of every tape library in the order the libraries are
			// returned; with no libraries the result is an empty array.
			ArrayList arrayList = new ArrayList();

			Library[] libraries = Library.GetTapeLibraries();
			foreach (Library library in libraries)
			{
				arrayList.AddRange(library.GetTapeDrives());
			}
			return (TapeDrive[])arrayList.ToArray(typeof(TapeDrive));
		}

		public Tape GetTapeInDrive()
		{
			// The found tape shares this drive's session through Tape's internal constructor. A
			// not-found result means no tape is loaded and becomes RSMNoTapeInDriveException;
			// other RSMExceptions are rethrown unchanged.
			Tape foundTape = null;
			try
			{
				LogDebug(GetTapeInDriveText);
				foundTape = new Tape(mySession.GetPhysicalMediaByDrive(guid), mySession);
				LogDebug(string.Format(FoundTapeInDriveText, foundTape.Name));
			}
			catch (RSMException RSMe)
			{
				if (RSMe.ErrorCode == (int)APIErrors.ERROR_OBJECT_NOT_FOUND)
				{
					throw new RSMNoTapeInDriveException(RSMe);
				}
				else
				{
					throw;
				}
			}
			return foundTape;
		}

		public int Eject()
		{
			// Passing the drive's GUID with the drive object type ejects whatever the drive holds;
			// the session's result code is returned.
			return mySession.EjectTape(guid, NtmsObjectsTypes.NTMS_DRIVE);
		}

		public NtmsDriveState GetStatus()
		{
			return this.info.State;
		}

		/// <summary>
		/// Looks up the drive's library from the service rather than the snapshot and inventories
		/// the whole library. Only when that returns 0 does it sleep 10 seconds and then wait with
		/// waitTime as the millisecond limit; the inventory code is returned whatever the wait
		/// yields.
		/// </summary>
		public int Inventory(int waitTime)
		{
			int hr;
			Guid libraryGuid = mySession.GetLibraryByDrive(guid);
			hr = mySession.InventoryLibrary(libraryGuid);
			if (hr == 0)
			{
				Thread.Sleep(10000);
				WaitForCompletion(waitTime);
			}
			return hr;
		}

		/// <summary>
		/// Uses a 65000 ms limit for the wait.
		/// </summary>
		public int Inventory()
		{
			return this.Inventory(65000);
		}

		/// <summary>
		/// Returns false and logs the same text both when the tape API reports failure and when any
		/// exception is thrown; the handle is closed in every case.
		/// </summary>
		public bool Retension()
		{
			TapeAPI myTapeAPI = null;
			try
			{
				myTapeAPI = new TapeAPI(info.SzDeviceName);
				if (myTapeAPI.Retension())
					return true;
				else
				{
					LogError(ErrorLevel.Debug, LogCategory.ErrorRetensionFailed, RetensionFailedText);
					return false;
				}
			}
			catch
			{
				LogError(ErrorLevel.Debug, LogCategory.ErrorRetensionFailed, RetensionFailedText);
				return false;
			}
			finally
			{
				if (myTapeAPI != null)
				{
					myTapeAPI.Close();
				}
			}
		}

		/// <summary>
		/// The header is serialized to the drive's default block size. Success means every byte of
		/// that buffer was written; the filemark and rewind follow either way and do not change the
		/// result, though an exception from any step returns false.
		/// </summary>
		public bool WriteMTFHeader(string tapeName, string tapeDescription)
		{
			TapeAPI myTapeAPI = null;
			try
			{
				myTapeAPI = new TapeAPI(info.SzDeviceName);
				bool Success = false;
				uint blockSize = myTapeAPI.DriveInfo.DefaultBlockSize;
				MTFHeader myHeader = new MTFHeader();
				myHeader.MediaName = tapeName;
				myHeader.MediaDescription = tapeDescription;
				myHeader.MediaPassword = null;
				myHeader.SoftwareName = RSMSession.APPLICATION_NAME;
				uint bytesWritten;
				byte[] headerbytes = myHeader.ToByteArray((int)blockSize);
				myTapeAPI.WriteFile(headerbytes, (uint)headerbytes.Length, out bytesWritten);
				Marshal.GetLastWin32Error();
				Success = (bytesWritten == headerbytes.Length);
				myTapeAPI.WriteFilemark(TapeAPI.TapeMarkType.LongFilemark);
				myTapeAPI.Rewind();
				return Success;
			}
			catch
			{
				return false;
			}
			finally
			{
				if (myTapeAPI != null)
				{
					myTapeAPI.Close();
				}
			}
		}
        
		public bool GetUsage(out ulong capacity, out ulong used)
		{
			LogEvent(EventLevel.Information, string.Format(AttemptingGetUsageText, this.DeviceName));
			// Both outputs start at 0, so a failed rewind or forward returns false with capacity
			// and used both 0; an exception after capacity is read leaves that capacity in place.
			used = 0;
			capacity = 0;
			TapeAPI myTapeAPI = null;
			try
			{
				myTapeAPI = new TapeAPI(this.info.SzDeviceName);
				
				// Rewind our drive & then forward to end of data. Otherwise, some drives report silly capacities.
				if (myTapeAPI.Rewind())
				{
					if (myTapeAPI.ForwardToEnd())
					{
						// Read at end of data, so capacity and remaining are those of this position.
						TapeAPI.TapeParameters parameters = myTapeAPI.TapeInfo;
						// Now, get our information
						ulong absPos = 0;
						ulong used1 = 0;
						ulong used2 = 0;
						ulong used3 = 0;
						capacity = parameters.Capacity;
						myTapeAPI.GetAbsolutePosition(out absPos);
						used1 = absPos * parameters.BlockSize;
						
						// Unsigned subtraction: if Remaining exceeds capacity this wraps to a huge
						// value, which IsUsedValid then rejects.
						used2 = capacity - parameters.Remaining;

						TapeAPI.TapePositionInfo posInfo = myTapeAPI.TapePosition;
						used3 = posInfo.offset * parameters.BlockSize;

						// Enforce a ceiling value to prevent issues with invalid data.
						// Choose the smallest of used1, used2 and used3.
						used = ulong.MaxValue;
						// Example: capacity 400000, Remaining 100000, BlockSize 512, absPos 500
						// and offset 0 give used1 256000, used2 300000 and used3 0; used3 fails
						// the checks, so used ends as 256000.
						if (IsUsedValid(used1, capacity) && used1 < used && used1 > 0)
						{
							used = used1;
						}
						if (IsUsedValid(used2, capacity) && used2 < used && used2 > 0)
						{
							used = used2;
						}
						if (IsUsedValid(used3, capacity) && used3 < used && used3 > 0)
						{
							used = used3;
						}

						// Well, we couldn't find a single good value. Any of the three are likely to be way
						// wrong, so just assign all of them to zero.
						if (used == ulong.MaxValue)
						{
							// Only used is reset here; capacity keeps the value read from the tape
							// even though false is returned.
							used = 0;
							LogError(ErrorLevel.Debug, LogCategory.ErrorGetUsageFailed, GetUsageFailedText2 + string.Format(GetUsageDetailsText, capacity, absPos, parameters.BlockSize, parameters.Remaining));
							return false;
						}
						else
						{
							LogEvent(EventLevel.Information, SucceededText + string.Format(GetUsageDetailsText, capacity, absPos, parameters.BlockSize, parameters.Remaining));
							return true;
						}
					}
				}
				System.Runtime.InteropServices.Marshal.GetLastWin32Error();
				LogError(ErrorLevel.Debug, LogCategory.ErrorGetUsageFailed, GetUsageFailedText);
				return false;
			}
			catch(Exception e)
			{
				LogError(ErrorLevel.Debug, LogCategory.ErrorGetUsageFailed, GetUsageFailedText3, e);
				return false;
			}
			finally
			{
				if (myTapeAPI != null)
				{
					myTapeAPI.Close();
				}
			}
		}


		/// <summary>
		/// Rejects 0, any value above a nonzero capacity, and any value above 16000000000000; with
		/// capacity 0 only that fixed ceiling applies. Example: 500 fails against capacity 400 but
		/// passes against capacity 0.
		/// </summary>
		private bool IsUsedValid(System.UInt64 used, ulong capacity)
		{
			if (used <= 0 ||
				((capacity > 0) && used > capacity))
				return false;

			// Set ceiling for used value.
			System.UInt64 ceiling = System.UInt64.Parse("16000000000000");
			if  (used > ceiling)  // 16 terabytes!
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Only the eject code is returned; the initial ERROR_ACCESS_DENIED and the inventory and
		/// free codes are overwritten. Free waits with a 100000 ms limit, while the tape's own
		/// waits pass none. With no tape loaded, RSMNoTapeInDriveException from GetTapeInDrive
		/// reaches the caller.
		/// </summary>
		public int PrepareTape()
		{
			int result = (int)APIErrors.ERROR_ACCESS_DENIED;
            
			LogEvent(EventLevel.Information, AttemptingPrepareTapeText);
            
			result = this.Inventory();
			LogDebug(string.Format(InventoryResultText, result.ToString()));

			WaitForCompletion(INVENTORY_WAIT_TIME);
			LogDebug(SucceededText);
            
			Tape tape = null;
			tape = GetTapeInDrive();
			result = tape.Free(100000);
			tape.WaitForCompletion();
			result = tape.Eject();
			tape.WaitForCompletion();

			return result;
		}

		/// <summary>
		/// Dismounts by the drive's GUID with the drive object type and returns the session's code.
		/// </summary>
		public int Dismount()
		{
			return mySession.DismountTape(this.guid, NtmsObjectsTypes.NTMS_DRIVE);
		}

		/// <summary>
		/// Asks the service for the drive's library on each call instead of using the snapshot; a
		/// not-found error becomes RSMNoSuchLibraryException.
		/// </summary>
		public Library GetLibrary()
		{
			try
			{
				return new Library(mySession.GetLibraryByDrive(this.guid));
			}
			catch(RSMException RSMe)
			{
				if (RSMe.ErrorCode == (int)APIErrors.ERROR_OBJECT_NOT_FOUND)
				{
					throw new RSMNoSuchLibraryException(RSMe);
				}
				else
				{
					throw;
				}
			}
		}

		#endregion

		public override string ToString()
		{
			return "Name: " + this.Name + 
				" DeviceName: " + this.DeviceName +
				" Guid: " + this.Guid.ToString();
		}

		/// <summary>
		/// Waits on the snapshot's library with no time limit argument; the overload below passes
		/// waitTimeMS.
		/// </summary>
		public bool WaitForCompletion()
		{
			return this.mySession.WaitForLastRequestCompletion(this.LibraryGuid);
		}

		public bool WaitForCompletion(int waitTimeMS)
		{
			return this.mySession.WaitForLastRequestCompletion(waitTimeMS, this.LibraryGuid);
		}

	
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
