using System;

using WelmeVio.RSM.API;
using WelmeVio.Settings;

namespace WelmeVio.RSM
{
    /// <summary>
    /// Provider of a session hadle for layer 4 call wrappers
    /// </summary>
    [SettingContext("Dynamic text used when working with RSM, used mostly in event log messages", "")]
    class RSMSession
    {
        /// <summary>
        /// The name of the application throgh which this session is opened
        /// </summary>
        public static String APPLICATION_NAME = "BackupAssist";

        const int ERROR_NOT_CONNECTED = 2250;

        static Wrapper theWrapper;

        /// <summary>
        /// Gets a valid session handle
        /// </summary>
        public static int SessionHandle
        {
            get
            {
                // The wrapper is shared by every caller and created on first use.
                if (theWrapper == null) theWrapper = new Wrapper();

                int count = 0;
                // Enumerating into a zero-length buffer is a cheap probe of whether the cached
                // handle still works; the enumeration result itself is ignored.
                Guid[] rawresult = new Guid[count];

                int result = theWrapper.sessionHandle;

                result = Calls.EnumerateNtmsObjectNull(result, IntPtr.Zero, rawresult, ref count, NtmsObjectsTypes.NTMS_MEDIA_POOL, 0);
                // Only an invalid handle or 2250 (not connected) drops the cached wrapper; any
                // other return code keeps the existing handle.
                if (result == Constants.ERROR_INVALID_HANDLE || result == ERROR_NOT_CONNECTED)
                {
                    theWrapper = null;
                }
                // Reopens a session after a reset, so the handle returned is always from a live
                // wrapper object.
                if (theWrapper == null) theWrapper = new Wrapper();
                return theWrapper.sessionHandle;
            }
        }

        /// <summary>
        /// The name of the currently using application
        /// </summary>
        public static String ApplicationName
        {
            get
            {
                if (theWrapper == null) theWrapper = new Wrapper();
                   
                return theWrapper.applicationName;
            }
        }
    }
}
