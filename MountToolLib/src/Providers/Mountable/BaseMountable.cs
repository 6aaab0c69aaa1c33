using System;
using System.Security.Permissions;
using System.Runtime.Serialization;
using WelmeVio.IO;
using WelmeVio.Globalization;
using WelmeVio.Settings;
using MountToolLib.Providers.VHD;

namespace MountToolLib.Providers.Mountable
{
    /// <summary>
    /// A generic mountable object without knowledge of files, drives etc.
    /// </summary>
    [Serializable()]
    [ClassSetting(ClassSectionType.MemoryOnly)]
    public abstract class BaseMountable : DataChangedSettingsObject
    {
        /// <summary>Whether this IMountable is mounted or not.</summary>
        [Setting]
        protected bool isMounted;

        #region Abstract methods
        /// <summary>
        /// Indicates whether the internal mount status belief reflects reality (otherwise, 
        /// Unmount should be called.
        /// </summary>
        /// <returns>Whether we think we're mounted, and we really are ("IsMounted => reality"); the 
        /// converse - IsMounted=> !reality - should never be possible behaviourally.</returns>
        public abstract bool DoesStatusReflectReality();

        /// <summary>
        /// Unmount a BaseMountable object - derivation.
        /// </summary>
        public abstract void Unmount();
        #endregion

        /// <summary>Read only property for determining whether or not the IMountable has been mounted.</summary>
        public bool IsMounted
        {
            get { return isMounted; }
        }

        #region Constructor(s)
        /// <summary>
        /// Protected constructor.  Default to non-mounted.
        /// </summary>
        protected BaseMountable()
        {
        }

        /// <summary>
        /// Constructor used internally to deserialize a stream of bytes into an object.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public BaseMountable(SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {

        }
        #endregion

        #region Mount state determination
        /// <summary>
        /// Return the mount state of a backup location - i.e. not one which was never mounted, or mounted but still
        /// empty, probably because of a failure to unmount a previous location.
        /// </summary>
        /// <param name="ExposedPath">The exposed mount path to test the status of.</param>
        /// <param name="ShouldHaveVHD">Whether the expectation is that this mount path should reflect a new VHD.</param>
        /// <returns>A MountStatusIs value indicating the state of the drive.</returns>
        protected MountStatusIs GetMountStatus(string ExposedPath, bool ShouldHaveVHD)
        {
            // If the folder structure to the mount point is missing (not a complete path)
            if (!VHDBackupHelper.DirectoryExists(ExposedPath))
            {
                // A missing path is NotMounted before any volume or device query is made.
                return MountStatusIs.NotMounted;
            }

            // The volume lookup gets exactly one trailing backslash ("X:\\" becomes "X:\"), and
            // QueryDosDevice gets the name without one ("X:").
            if (string.IsNullOrEmpty(Volume.GetVolumeNameFromMountPoint(ExposedPath.TrimEnd(new char[] { '\\' }) + @"\")))
            {
                // If the folder structure exists, but the directory is not mounted as a volume/DOS mapping
                if (string.IsNullOrEmpty(Volume.QueryDosDevice(ExposedPath.TrimEnd(new char[] { '\\' }))) && !VHDBackupHelper.FolderHasContents(ExposedPath))
                {
                    // PathExists is returned only when there is no volume, no DOS mapping and an
                    // empty folder. A plain folder with contents, or a DOS-mapped path, falls
                    // through to the checks below.
                    return MountStatusIs.PathExists;
                }
            }

            // Now we have a path and a volume - check to see if the number of volumes in there = 0, this indicates the
            // path is there, but with no VHDs - only if we are expecting VHDs.
            if (ShouldHaveVHD && VHDBackupHelper.NumberOfComputersImagedInPath(ExposedPath) == 0)
            {
                // Checked only when a VHD is expected, so the same path can report Mounted when
                // ShouldHaveVHD is false.
                return MountStatusIs.PathHasContents;
            }

            // None of the failure checks matched, so the location is mounted.
            return MountStatusIs.Mounted;
        }
        #endregion

        /// <summary>
        /// Force the object to unmount itself if its mount status does not reflect reality.
        /// </summary>
        public void EnsureStatusReflectsReality()
        {
            // Only a belief of being mounted that does not match reality triggers the unmount.
            if (!DoesStatusReflectReality())
            {
                try
                {
                    // Unmount failures are swallowed, so afterwards IsMounted is whatever the
                    // failed Unmount left.
                    Unmount();
                }
                catch
                {
                }
            }
        }
    }
}
