using System;
using System.IO;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using WelmeVio.Diagnostics;
using WelmeVio.Functional;
using WelmeVio.Globalization;
using WelmeVio.IO;
using WelmeVio.Logging;
using WelmeVio.Settings;
using WelmeVio.Traverser;
using MountToolLib.Providers.Mountable;
using MountToolLib.Providers.VHD;
using MountToolLib.Providers.Mountable.VHDMountable;

namespace MountToolLib.Mountables
{
	/// <summary>
	/// Implementation of a mountable, which mounts a drive to a mount point.
	/// </summary>
	/// <remarks>See IMountableDrive for implementation details.</remarks>
	[Serializable(), ClassSetting( ClassSectionType.MemoryOnly)]
	public abstract class BaseMountableDrive : BaseMountable, IMountableDrive
	{
		/// <summary>Globalized "Cannot change the mount point while mounted".</summary>
		[LocalizedSetting]
		static string lsExCannotChangeMountPoint = "Cannot change the mount point while mounted";
		/// <summary>Globalized "There are no mountable volumes".</summary>
		[LocalizedSetting]
		static string lsErrorNoMountableVolumes = "There are no mountable volumes";

		/// <summary>
		/// Guid used to retrieve defined properties by TaskAccess.
		/// </summary>
		[Setting]
		Guid taskId;

        /// <summary>
        /// Properties are stored here, since the TaskAccess reference, and its dependencies (certain interfaces)
        /// are deleted during creation of a VSS Snapshot.  We couldn't find a way to preserve this, instead, we
        /// just copy the data we need here.
        /// </summary>
       [Setting]
        protected IBackupLocationProperties properties;

		/// <summary>
		/// Our free drive letter.
		/// </summary>
		[Setting]
		DriveLetter mountedDriveLetter;

		/// <summary>
		/// The path of the mounted image file, or the source of the mount.
		/// </summary>
		public abstract string SourcePath { get; }

		/// <summary>
		/// The original path of the mounted image file, or the source of the mount.
		/// This is the same as SourcePath except in the case that it is a Snapshot Mount.
		/// </summary>
		public abstract string OriginalSourceString { get; }

		/// <summary>
		/// Function performing the actual mount - called by Mount() when not already mounted.
		/// </summary>
		protected abstract void PerformMount();

		/// <summary>
		/// Function performing the actual unmount - called by Unmount().
		/// </summary>
		protected abstract void PerformUnmount();

		/// <summary>
		/// Static constructor - ensure globalized data is loaded without having to create
		/// an instance of the class.
		/// </summary>
		static BaseMountableDrive()
		{
			// Loads the localised strings into the static fields before any instance uses them in
			// exceptions.
			LocalizedSettings.Load( typeof( BaseMountableDrive ) );
		}

		/// <summary>
		/// The taskID (a Guid) used to get task access.
		/// </summary>
		public Guid TaskId
		{
			get { return taskId; }
			set { taskId = value; }
		}

		/// <summary>
		/// The driveletter (or vacant drive) used for mounting.
		/// </summary>
		public DriveLetter MountedDriveLetter
		{
			get { return mountedDriveLetter; }
			set
			{ 
				if( IsMounted )
				{
					// The mount point is fixed while mounted; Unmount must be called before it can
					// change.
					throw new ApplicationException( lsExCannotChangeMountPoint );
				}
				mountedDriveLetter = value;
			}
		}

		/// <summary>
		/// The datetime originally specified for the mount point.
		/// </summary>
		public DateTime OriginalDateTime
		{
			// Null properties yield DateTime.MinValue rather than throwing.
			get { return properties == null ? DateTime.MinValue : properties.RestorePoint; }
		}

		/// <summary>
		/// Get the snapshot mountable, will return null, if not a VSS Mount
		/// </summary>
		public ISnapshotMountable GetSnapshotMountable()
		{
			if( !properties.IsVSSBackup )
				return null;
            // Non-VSS locations return null above; the as-cast also yields null when properties
            // does not implement IVSSBackupLocationProperties.
            return MountToolConfiguration.CreateSnapshotMountable(TaskId, (object)properties as IVSSBackupLocationProperties);
		}

		#region Implementation of IMountable
		string IMountable.ExposedPath
		{
			// MountedDriveLetter starts null in the constructor, so it must be assigned before
			// ExposedPath is read.
			get { return MountedDriveLetter.Path; }
			set { throw new NotSupportedException( "Can't set the exposed path of a BaseMountableDrive - set MountedDriveLetter instead" ); }
		}
		#endregion

		/// <summary>
		/// This is the event exposed for multiple-volume-VHD handling (within a VHD there might be
		/// multiple volumes).
		/// </summary>
		public event EventHandler<MultipleVolumesEventArgs> HandleMultipleVolumes;

		/// <summary>
		/// Called by data that needs to request a method of handling mounts/changes of mounting point where multiple volumes are encountered.
		/// </summary>
		public virtual void OnHandleMultipleVolumes( MultipleVolumesEventArgs ea )
		{
			// Without a subscriber, ea keeps whatever flags it was created with, and
			// HandleMultiVolumes acts on those.
			if( HandleMultipleVolumes != null )
				HandleMultipleVolumes( this, ea );
		}

		#region Constructor and serialised object constructor
		/// <summary>
		/// Create or specify a TaskAccess task to be pulled out later.
		/// </summary>
		protected BaseMountableDrive( IBackupLocationProperties properties )
		{
			// Each new instance gets a fresh task id.
			taskId = Guid.NewGuid();
            this.properties = properties;
			isMounted = false;
			mountedDriveLetter = null;
		}

		/// <summary>
		/// Constructor used internally to deserialize a stream of bytes into an object.
		/// </summary>
		[SecurityPermissionAttribute(SecurityAction.Demand,SerializationFormatter=true)]
		public BaseMountableDrive(SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
		#endregion

        #region Mount and Unmount
        /// <summary>
        /// Mount the file as a virtual drive.  Makes actual call to PerformMount.
        /// </summary>
        public virtual void Mount()
        {
            // Repeated calls do nothing and raise no data-changed notification.
            if (IsMounted)
            {
                return;
            }
            PerformMount();
            // Set only after PerformMount returns, so an exception leaves the object unmounted and
            // raises no notification.
            isMounted = true;
            OnDataChanged();
        }

        /// <summary>
        /// Unmount the image file.  Makes actual call to PerformUnmount.
        /// </summary>
        public override void Unmount()
        {
            // PerformUnmount runs even when not mounted; if it throws, isMounted and the
            // notification stay unchanged.
            PerformUnmount();
            isMounted = false;
            OnDataChanged();
        }
        #endregion

        #region Multivolume message
        /// <summary>
		/// Given a VHD Mountable which is mounted, grab a partition.
		/// </summary>
		/// <param name="vhdMountable">The VHD Mountable.</param>
		/// <param name="selectedPartition">The selected partition.</param>
		/// <returns>Whether the user already mounted the selected partition.</returns>
		protected bool HandleMultiVolumes( IVHDMountable vhdMountable, out IMountable selectedPartition )
		{
            IMountablePartition[] mountables = vhdMountable.GetMountableVolumes();
			if( mountables.Length == 0 )
			{
				throw new VHDMountingException( lsErrorNoMountableVolumes );
			}
			// The volume is selected without asking only when there is one mountable volume and
			// one partition. A single mountable volume on a multi-partition VHD still raises the
			// event.
			if( mountables.Length == 1 && 1 == vhdMountable.VHDPartitions )
			{
				selectedPartition = mountables[0];
				return false;
			}
			MultipleVolumesEventArgs ea = new MultipleVolumesEventArgs( vhdMountable, MountedDriveLetter );
			OnHandleMultipleVolumes( ea );
			if( ea.IsUserMounted )
			{
				// The user's mount changed the state outside Mount, so the change is announced
				// here; returning true tells the caller not to mount again.
				OnDataChanged();
				selectedPartition = ea.SelectedPartition;
				return true;
			}
			else if( ea.IsUserSelected )
			{
				selectedPartition = ea.SelectedPartition;
				return false;
			}
			// Neither mounted nor selected counts as a cancellation.
			throw new UserCancelledException();
		}
        #endregion

    }
}
