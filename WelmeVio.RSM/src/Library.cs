using System;
using System.Collections.Generic;
using System.Collections;

using WelmeVio.Globalization;
using WelmeVio.Logging;
using WelmeVio.RSM.API;
using WelmeVio.RSM.Exceptions;
using WelmeVio.Settings;

namespace WelmeVio.RSM
{
	/// <summary>
	/// Layer 5 (ever so slightly different) wrapper for removable storage manager functions
	/// </summary>
	[Serializable]
	[SettingContext("Dynamic text used when working with RSM, used mostly in event log messages", "")]
	public class Library : LoggingBase, ILoggable
	{
		/// <summary>
		/// RSM error code for a missing object; the guid constructor turns only this code into
		/// RSMNoSuchLibraryException.
		/// </summary>
		const int ERROR_OBJECT_NOT_FOUND = 4312;

		RSMWrapper mySession;
		LibraryInfo info;
		Guid guid;
		MediaType[] mediaTypes;

		/// <summary>
		///  Error message when multiple libraries exist with the identical name
		/// </summary>
		[LocalizedSetting]
		[LocalizedSettingVerification(1)]
		public static String MultipleLibraryText = "Duplicate libraries found with identical name: {0}";
		/// <summary>
		/// Error message when no library is found with the specified name
		/// </summary>
		[LocalizedSetting]
		[LocalizedSettingVerification(1)]
		public static String NoLibraryFoundText = "No libraries found with the name: {0}";
		/// <summary>
		/// Error message when unable to enumerate the available media types within a library
		/// </summary>
		[LocalizedSetting]
		[LocalizedSettingVerification(1)]
		public static String ErrorGettingMediaTypeText = "Unknown exception occurred searching for mediatypes for {0}";
		/// <summary>
		/// Error message when no libraries can be found on the local system
		/// </summary>
		[LocalizedSetting]
		public static String NoLibraryFoundText2 = "No libraries found on system.";
		/// <summary>
		/// Error message when no tape libraries can be found on the local system
		/// </summary>
		[LocalizedSetting]
		public static String NoTapeLibraryFoundText2 = "No tape libraries found on the system";
		/// <summary>
		/// Error message when no enabled tape libraries can be found on the local system
		/// </summary>
		[LocalizedSetting]
		public static String NoEnabledTapeLibraryFoundText = "No enabled tape libraries found on the system";
		/// <summary>
		/// Error message when no tape drives can be found in a library
		/// </summary>
		[LocalizedSetting]
		[LocalizedSettingVerification(1)]
		public static String NoTapeDrivesFoundText = "No tape drives found in Library {0}";
		/// <summary>
		/// The string template for library.ToString()
		/// </summary>
		[LocalizedSetting]
		[LocalizedSettingVerification(4)]
		public static String ToStringText = "Name: {0} / GUID: {1} / Supports tape media: {2} / Media types: {3}";

		[NonSetting]
		static Library emptyLibrary;

		static Library()
		{
			// Loads localized replacements for the message templates before any static text is
			// used.
			StaticSettings.Load(typeof(Library));
		}

		/// <summary>
		/// Backs only the Empty instance: no RSM lookup is made and info is a default LibraryInfo.
		/// </summary>
		private Library()
		{
			mySession = new RSMWrapper(true);
			info = new LibraryInfo();
			guid = new Guid();
		}

		/// <summary>
		/// Creates the library with the given guid
		/// </summary>
		/// <exception cref="RSMNoSuchLibraryException">Thrown when an invalid guid is passed</exception>
		public Library(Guid libraryGuid)
		{
			try
			{
				mySession = new RSMWrapper(true);
				info = mySession.GetLibraryInfoByGuid(libraryGuid);
				guid = libraryGuid;
			}
			catch (RSMException rsmEx)
			{
				// Other RSM errors are rethrown with their original stack; non-RSM exceptions pass
				// through untouched.
				if (rsmEx.ErrorCode == ERROR_OBJECT_NOT_FOUND)
				{
					throw new RSMNoSuchLibraryException(rsmEx);
				}
				throw;
			}
		}

        /// <summary>
        /// Creates the library with the given name
        /// </summary>
        /// <exception cref="RSMNoSuchLibraryException">Thrown when a named library cannot be found</exception>
        public Library(string libraryName)
		{
			// Every library is queried, not just until the first match. A repeated name is logged
			// but not thrown, and the last match found wins.
			mySession = new RSMWrapper(true);
			Guid[] guids = mySession.GetLibraryGuids();
			bool foundMatch = false;
			foreach (Guid checkGuid in guids)
			{
				LibraryInfo tempInfo = mySession.GetLibraryInfoByGuid(checkGuid);
				if (tempInfo.SzName == libraryName)
				{
					if (foundMatch)
					{
						base.LogError(ErrorLevel.LEVEL_2, LogCategory.DuplicateLibraryName,
							String.Format(MultipleLibraryText, libraryName));
					}
					info = tempInfo;
					guid = checkGuid;
					foundMatch = true;
				}
			}
			// No match is logged and then thrown.
			if (!foundMatch)
			{
				base.LogError(ErrorLevel.LEVEL_2, LogCategory.NoLibraryFound, String.Format(NoLibraryFoundText, libraryName));
				throw new RSMNoSuchLibraryException("No library found");
			}
		}

		/// <summary>
		/// Returns an empty Library object
		/// </summary>
		public static Library Empty
		{
			get
			{
				// Created once and shared by all callers of Empty.
				if (emptyLibrary == null)
				{
					emptyLibrary = new Library();
				}
				return emptyLibrary;
			}
		}

		/// <summary>
		/// Gets the Guid of the library
		/// </summary>
		public Guid Guid
		{
			get { return guid; }
		}

		/// <summary>
		/// Gets the name of the library
		/// </summary>
		public String Name
		{
			get { return info.SzName; }
		}

		/// <summary>
		/// Retrieves the media types supported by the library
		/// </summary>
		public MediaType[] MediaTypes
		{
			get
			{
				// After a successful query GetMediaTypes always assigns an array, possibly empty,
				// so RSM is queried at most once per instance.
				if (mediaTypes == null)
				{
					this.GetMediaTypes();
				}
				return mediaTypes;
			}
		}

		/// <summary>
		/// Gets all the tape media type enumerated in a MediaType array
		/// </summary>
		public MediaType[] TapeMediaTypes
		{
			get
			{
				ArrayList result = new ArrayList();
				// Rebuilt on every access from the cached MediaTypes; SupportsTapeMedia pays this
				// cost too.
				foreach (MediaType type in this.MediaTypes)
				{
					if (type.DeviceType == DeviceType.Tape)
					{
						result.Add(type);
					}
				}
				return (MediaType[])result.ToArray(typeof(MediaType));
			}
		}

		/// <summary>
		/// Returns a Boolean indiciating if the library supports tape media
		/// </summary>
		public bool SupportsTapeMedia
		{
			get
			{
				return (this.TapeMediaTypes.Length > 0);
			}
		}

		/// <summary>
		/// Returns the type of the library.
		/// </summary>
		public LibraryType LibraryType
		{
			get
			{
				return (LibraryType)info.LibraryType;
			}
		}

		/// <summary>
		/// Returns a boolean - true if the library is enabled.
		/// </summary>
		public bool IsEnabled
		{
			get
			{
				return info.Enabled;
			}
		}

		/// <summary>
		/// Returns a boolean  - true if the library is present (not offline)
		/// </summary>
		public bool IsPresent
		{
			get
			{
				// Only NTMS_NOT_PRESENT counts as absent; every other operational state counts as
				// present.
				return (!(info.dwOperationalState == OperationalState.NTMS_NOT_PRESENT));
			}
		}

        
        /// <summary>
        /// Returns an array of all libraries on the local system
        /// </summary>
        /// <returns></returns>
        public static Library[] GetLibraries()
        {
            ArrayList retVal = new ArrayList();

            RSMWrapper myWrapper = new RSMWrapper(true);

            Guid[] libraryGuids = myWrapper.GetLibraryGuids();

            foreach (Guid libraryGuid in libraryGuids)
            {
                // An exception for any one guid propagates, so a single failed lookup ends the
                // whole listing.
                Library newLibrary = new Library(libraryGuid);
                retVal.Add(newLibrary);
            }

            // An empty result is logged as critical but returned as an empty array, never thrown.
            if (retVal.Count == 0)
            {
                EventLog.LogEvent(EventLevel.Critical, thisLogCategory.Category, NoLibraryFoundText2);
            }

            return (Library[])retVal.ToArray(typeof(Library));
        }

		/// <summary>
		/// Returns an array of the enabled and present tape libraries on the local system
		/// Sorted by the number of tape drives
        /// </summary>
        /// <returns></returns>
		public static Library[] GetTapeLibraries()
		{
			return GetTapeLibraries(true);
		}

		/// <summary>
		/// Returns an array of libraries on the local system
		/// Sorted by the number of tape drives
		/// </summary>
		/// <param name="onlyActive">boolean value - true: return only enabled libraries that are present; false: return all tape libraries</param>
		/// <returns></returns>
		public static Library[] GetTapeLibraries(bool onlyActive)
		{
			// This sorting is a bit convoluted, but essentially tape
			// libraries are sorted according to the number of tape drives they contain.
			// This number is multiplied by 100 and another integer added to enable duplicate
			// keys - otherwise libraries would be overwritten with others with the same number of drives
			SortedList sortedLibraries = new SortedList();

			RSMWrapper myWrapper = new RSMWrapper(true);

			Guid[] libraryGuids = myWrapper.GetLibraryGuids();
			int counter = 0;
			foreach (Guid libraryGuid in libraryGuids)
			{
				Library newLibrary = new Library(libraryGuid);
				if (newLibrary.SupportsTapeMedia)
				{
					if (!onlyActive || (newLibrary.IsEnabled && newLibrary.IsPresent))
					{
						// GetTapeDrives logs a critical event for a library with no drives, so
						// this listing can log even when it succeeds.
						int drives = newLibrary.GetTapeDrives().Length;
						// The key drives * 100 + counter keeps keys unique when drive counts are
						// equal. Example: the first library with 2 drives gets 200, a later one
						// with 2 drives gets 201, and one with 1 drive found third gets 102.
						sortedLibraries.Add(drives * 100 + (counter++), newLibrary);
					}
				}
			}

			if (sortedLibraries.Count == 0)
			{
				if (onlyActive)
				{
					EventLog.LogEvent(EventLevel.Critical, thisLogCategory.Category, NoEnabledTapeLibraryFoundText);
				}
				else
				{
					EventLog.LogEvent(EventLevel.Critical, thisLogCategory.Category, NoTapeLibraryFoundText2);
				}
			}

			// Values come out in ascending key order. Reversing puts the most drives first, and
			// among equal counts the later-enumerated library first.
			ArrayList sortedKeys = new ArrayList(sortedLibraries.GetValueList());
            sortedKeys.Reverse();
			return (Library[])sortedKeys.ToArray(typeof(Library));
		}

		/// <summary>
		/// Retrieves a collection of TapeDrive objects
		/// </summary>
		/// <returns>TapeDrive[]</returns>
		public TapeDrive[] GetTapeDrives()
		{
			Guid[] rawGuiid = mySession.GetGuids(guid, NtmsObjectsTypes.NTMS_DRIVE);
			if (rawGuiid.Length > 0)
			{
				ArrayList tapeDriveArray = new ArrayList();
				for (int i = 0; i < rawGuiid.Length; i++)
				{
					// Empty entries are skipped, so the result can be shorter than the guid list,
					// or empty without the log below.
					if (rawGuiid[i] != Guid.Empty)
					{
						tapeDriveArray.Add(new TapeDrive(rawGuiid[i]));
					}
				}
				return (TapeDrive[])tapeDriveArray.ToArray(typeof(TapeDrive));
			}
			// With no drive guids at all, this logs and returns an empty array, never null.
			base.LogEvent(EventLevel.Critical, String.Format(NoTapeDrivesFoundText, Name));
			return new TapeDrive[] { };
		}

		/// <summary>
		/// Display human readable description of library
		/// </summary>
		/// <returns>human readable description of library</returns>
		public override String ToString()
		{
			String s = String.Empty;

			// Reading MediaTypes here triggers the RSM query on first use.
			String[] mediaTypesAsString = new String[MediaTypes.Length];
			for (int i = 0; i < MediaTypes.Length; i++)
				mediaTypesAsString[i] = MediaTypes[i].ToString();

			s = String.Format(ToStringText, Name, guid, SupportsTapeMedia, String.Join(",", mediaTypesAsString));
			return s;
		}

		/// <summary>
		/// internal function to query the loaded library for the 
		/// media types that are supported
		/// </summary>
		void GetMediaTypes()
		{
			Guid[] guids = mySession.GetGuids(guid, NtmsObjectsTypes.NTMS_MEDIA_TYPE);
			ArrayList rawResult = new ArrayList();
			for (int i = 0; i < guids.Length; i++)
			{
				try
				{
					rawResult.Add(new MediaType(mySession.GetMediaTypeInfoByGuid(guids[i])));
				}
				catch
				{
					// One unreadable media type is logged and skipped, so the rest are still
					// returned.
					base.LogError(ErrorLevel.LEVEL_2, LogCategory.UnknownRSMError, String.Format(ErrorGettingMediaTypeText, this.Name));
				}
			}
			mediaTypes = (MediaType[])rawResult.ToArray(typeof(MediaType));
		}

		#region ILoggable Members

		ILogCategory ILoggable.LogCategory
		{
			get { return LogCategory; }
		}

		/// <summary>
		/// Log category of this object
		/// </summary>
		public RSMLC LogCategory
		{
			get { return Library.thisLogCategory; }
		}

		static RSMLC thisLogCategory
		{
			// A new category object is created on each access.
			get { return new RSMLC(); }
		}
		#endregion
	}
}
