/*
 * Represents one piece of physical media known to the removable storage service, identified by its
 * GUID, and ejects, frees, enables, disables, retensions and waits on it. Each instance holds an
 * RSMWrapper session and a PhysicalMediaInfo snapshot that this class reads only while
 * constructing. Later calls use that snapshot, so pool and location values are those from when the
 * object was built. Drive-level work (retension, waiting) goes through a TapeDrive built from the
 * snapshot's Location GUID, and waits target that drive's library. Eject, Free, Enable, Disable
 * and WaitForCompletion return -1 or false for an empty GUID before calling the service.
 */
using System;
using System.Runtime.InteropServices;
using WelmeVio.RSM.API;
using WelmeVio.RSM.Exceptions;
using WelmeVio.Logging;
using WelmeVio.Settings;
using WelmeVio.Globalization;
using System.Collections;

namespace WelmeVio.RSM
{
	[Serializable()]
	[SettingContext("Dynamic text used when working with RSM, used mostly in event log messages",
		"")]
	public class Tape : LoggingBase, ILoggable
	{
		/// <summary>
		/// Message texts logged by the methods below; those with a {0} placeholder are filled in
		/// with string.Format, mostly with the tape's Name.
		/// </summary>
		[LocalizedSetting]
		public static string CantEjectEmptyGuidText = "Tape guid is empty and cannot be ejected.";
		[LocalizedSetting]
		public static string RetryEjectText = "Attempting to eject by name.";
		[LocalizedSetting]
		public static string SucceededText = "Operation successful.";
		[LocalizedSetting]
		public static string FailedText = "Operation failed.";
		[LocalizedSetting, LocalizedSettingVerification(1)]
		public static string NoLogicalMediaText = "No logical media was found in on {0}";
		[LocalizedSetting, LocalizedSettingVerification(1)]
		public static string LogicalMediaFoundText = "Logical media found for {0}";
		[LocalizedSetting, LocalizedSettingVerification(1)]
		public static string CantFindPartitionText = "Couldn't find any partitions on {0}";
		[LocalizedSetting, LocalizedSettingVerification(1)]
		public static string MultiplePartitionText = "Multiple partitions found on {0}";
		[LocalizedSetting, LocalizedSettingVerification(1)]
		public static string DeallocateString = "Attempting to deallocate {0}";
		[LocalizedSetting]
		public static string MovingTapeToFreeText = "Moving tape to free media pool.";

		[LocalizedSetting]
		public static string EnableEmptyGuidString = "Can't enable a tape object with no Guid.";
		[LocalizedSetting]
		public static string DisableEmptyGuidString = "Can't disable a tape object with no Guid.";
		[LocalizedSetting]
		public static string CantFindFreeMediaPoolString = "Could not find free media pool.";

        	/// <summary>
        	/// Every service call goes through this session; the internal constructor lets a caller
        	/// such as TapeDrive.GetTapeInDrive hand over its own.
        	/// </summary>
        	private RSMWrapper mySession;
		private Guid guid;
		private PhysicalMediaInfo info;

		/// <summary>
		/// The chained constructor runs first; for a non-empty GUID this body then replaces the
		/// session with another new RSMWrapper and reads the media info again through it, and for
		/// an empty GUID it resets to a default PhysicalMediaInfo.
		/// </summary>
		public Tape(Guid tapeGuid) : this(tapeGuid, new RSMWrapper(true))
		{
			if (tapeGuid == Guid.Empty)
			{
				guid = Guid.Empty;
				info = new PhysicalMediaInfo();
				return;
			}
			mySession = new RSMWrapper(true);
			this.guid = tapeGuid;
			this.info = mySession.GetPhysicalMediaInfoByGuid(tapeGuid);
		}

		/// <summary>
		/// The supplied session is kept even for an empty GUID, in which case no service call is
		/// made and Name comes from a default PhysicalMediaInfo.
		/// </summary>
		internal Tape(Guid tapeGuid, RSMWrapper suppliedSession)
		{
			mySession = suppliedSession;
			if (tapeGuid == Guid.Empty)
			{
				guid = Guid.Empty;
				info = new PhysicalMediaInfo();
				return;
			}
			this.guid = tapeGuid;
			this.info = mySession.GetPhysicalMediaInfoByGuid(tapeGuid);
		}

		public Tape() : this(Guid.Empty) { }

		/// <summary>
		/// Runs once before the type is first used, so whatever StaticSettings.Load sets up for
		/// Tape is in place before any method logs.
		/// </summary>
		static Tape()
		{
			StaticSettings.Load(typeof(Tape));
		}

		#region Class Properties
		public Guid Guid
		{
			get
			{
				return guid;
			}
		}
            
		public string Name
		{
			get
			{
				return info.SzName;
			}
		}
		#endregion

		/// <summary>
		/// Both pool-name methods read the pool from the construction-time snapshot through a new
		/// MediaPoolNavigator.
		/// </summary>
		public string GetShortMediaPoolName()
		{
			return new MediaPoolNavigator(info.MediaPool).ShortName;
		}

		public string GetFullMediaPoolName()
		{
			return new MediaPoolNavigator(info.MediaPool).FullName;
		}

        public int Label(string label)
        {
            return -1;
        }

		/// <summary>
		/// Returns 0 on success and -1 on failure. The first attempt ejects by GUID as physical
		/// media; any nonzero result triggers a second attempt by name, whose boolean result
		/// decides the final code. Both success paths log at Warning level.
		/// </summary>
		public int Eject()
		{
			if (guid == Guid.Empty)
			{
				EventLog.LogError(ErrorLevel.Debug, LogCategory.Category, LogCategory.ErrorCantEjectEmptyGuid, CantEjectEmptyGuidText); 
				return -1;
			}
			int nReturn = -1;
			nReturn = mySession.EjectTape(this.guid, NtmsObjectsTypes.NTMS_PHYSICAL_MEDIA);
			if (nReturn != 0)
			{
				LogEvent(EventLevel.Warning, RetryEjectText);
				if (mySession.EjectTape(this.Name))
				{
					LogEvent(EventLevel.Warning, SucceededText);
					nReturn = 0;
				}
				else
				{
					LogError(ErrorLevel.Debug, LogCategory.ErrorCantEjectByName, FailedText);
					nReturn = -1;
				}
			}
			else
			{
				LogEvent(EventLevel.Warning, SucceededText);
			}

			return nReturn;
		}

		/// <summary>
		/// Collects the non-empty logical media GUIDs of every partition, in partition order;
		/// duplicates across partitions are kept. With none found it logs at Debug level and
		/// returns an empty array.
		/// </summary>
		public Guid[] GetLogicalMedia()
		{
			ArrayList logicalTapes = new ArrayList();
			Guid[] partitions = this.GetPartitions();
			foreach (Guid partition in partitions)
			{
				Guid[] logicalMedia = mySession.GetLogicalByPartition(partition);
				foreach (Guid logical in logicalMedia)
				{
					if (logical != Guid.Empty)
						logicalTapes.Add(logical);
				}
			}

			if (logicalTapes.Count == 0)
			{
				LogEvent(EventLevel.Debug, string.Format(NoLogicalMediaText, this.Name));
			}
			else
			{
				LogEvent(EventLevel.Information, string.Format(LogicalMediaFoundText, this.ToString(), this.Name));
			}

			return (Guid[])logicalTapes.ToArray(typeof(Guid));
		}

		/// <summary>
		/// When several partitions exist, the error is logged and the first GUID the service
		/// returned is used. When there is none, the error is logged and Guid.Empty returned.
		/// </summary>
		internal Guid GetPartition()
		{
			Guid[] logicalGuids;
			logicalGuids = mySession.GetGuids(guid, NtmsObjectsTypes.NTMS_PARTITION);
			if (logicalGuids.Length <= 0)
			{
				LogError(ErrorLevel.Debug, LogCategory.ErrorCantFindPartition, string.Format(CantFindPartitionText, this.Name));
				return Guid.Empty;
			}
			if (logicalGuids.Length > 1)
			{
				LogError(ErrorLevel.Debug, LogCategory.ErrorMultiplePartitions, string.Format(MultiplePartitionText, this.Name));
			}
			return logicalGuids[0];
		}

		/// <summary>
		/// Returns the service's array as is, unlike GetPartition, which picks one GUID and logs.
		/// </summary>
		internal Guid[] GetPartitions()
		{
			return mySession.GetGuids(guid, NtmsObjectsTypes.NTMS_PARTITION);			
		}

		/// <summary>
		/// Returns -1 for an empty GUID, 0 when the tape was already in a free pool or was moved to
		/// one, and 1 when no parallel free pool is found. The free-pool test uses the pool
		/// recorded at construction.
		/// </summary>
		public int Free(int waitTime)
		{
			if (guid == Guid.Empty)
				return -1;

			LogEvent(EventLevel.Information, string.Format(DeallocateString, this.Name));
            mySession.DeallocateByPMID(guid);

			LogEvent(EventLevel.Information, SucceededText);
			MediaPoolNavigator myMedia = new MediaPoolNavigator(info.MediaPool);
			// If this tape is not in the free pools
			if (!myMedia.IsFreePool)
			{
				// Try to move it there
				if (myMedia.NavigateToParallelFree())
				{
					LogEvent(EventLevel.Information, MovingTapeToFreeText);
					mySession.MoveTapeToMediaPool(guid, myMedia.CurrentGuid);
					// This fixed 10-second pause comes before the wait, so a move always takes at
					// least 10 seconds.
					System.Threading.Thread.Sleep(10000);
					// Wait for the move to complete
					WaitForCompletion(waitTime);
					LogEvent(EventLevel.Information, SucceededText);
					return 0; // Done!
				}
				else
				{
					LogEvent(EventLevel.Information, CantFindFreeMediaPoolString);
					return 1;
				}
			}
			else
				// If the tape was already in the free pool, we're done!
			{
				LogEvent(EventLevel.Information, SucceededText);
				return 0;
			}
		}

		/// <summary>
		/// Uses the snapshot's Location as a drive GUID; the TapeDrive constructor throws
		/// RSMNoSuchTapeDriveException when no drive has that GUID, and this method lets it
		/// propagate.
		/// </summary>
		public bool Retension()
		{
			TapeDrive myDrive = new TapeDrive(info.Location);
			return myDrive.Retension();
		}

		/// <summary>
		/// Enable and Disable log and return -1 for an empty GUID; otherwise the session's result
		/// code is returned unchanged.
		/// </summary>
		public int Enable()
		{
			if (guid == Guid.Empty)
			{
				LogError(ErrorLevel.Debug, LogCategory.GuidEmpty, EnableEmptyGuidString);
				return -1;
			}
			return mySession.EnableTape(guid);
		}

		public int Disable()
		{
			if (guid == Guid.Empty)
			{
				LogError(ErrorLevel.Debug, LogCategory.GuidEmpty, DisableEmptyGuidString);
				return -1;
			}
			return mySession.DisableTape(guid);
		}

		/// <summary>
		/// Returns false when the tape or its recorded location is empty or no drive exists at that
		/// location; otherwise it waits for the last request on that drive's library and returns
		/// the session's answer.
		/// </summary>
		public bool WaitForCompletion()
		{
			if (guid == Guid.Empty || info.Location == Guid.Empty)
				return false;
			TapeDrive myDrive;
			try
			{
				myDrive = new TapeDrive(info.Location);
			}
			catch(RSMNoSuchTapeDriveException)
			{
				return false;
			}
			return mySession.WaitForLastRequestCompletion(myDrive.LibraryGuid);
		}

		/// <summary>
		/// Same checks as the overload above, with waitTimeMS passed to the session as the limit.
		/// </summary>
		public bool WaitForCompletion(int waitTimeMS)
		{
			if (guid == Guid.Empty || info.Location == Guid.Empty)
				return false;
			TapeDrive myDrive;
			try
			{
				myDrive = new TapeDrive(info.Location);
			}
			catch(RSMNoSuchTapeDriveException)
			{
				return false;
			}
			return mySession.WaitForLastRequestCompletion(waitTimeMS, myDrive.LibraryGuid);
		}
		
		

		public override string ToString()
		{
			return "Name: " + this.Name + " Guid: " + this.Guid.ToString() + " Description " + info.SzDescription;
		}
		#region ILoggable Members

		ILogCategory WelmeVio.Logging.ILoggable.LogCategory
		{
			get
			{
				return this.LogCategory;
			}
		}
		public RSMLC LogCategory
		{
			get
			{
				return thisLogCategory;
			}
		}
		/// <summary>
		/// Each access builds a new RSMLC, so no category object is shared between calls or
		/// instances.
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
