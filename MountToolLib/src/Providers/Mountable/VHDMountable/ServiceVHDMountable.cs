/*
 * Wraps another IVHDMountable under a task id and forwards almost every member to it unchanged.
 * The exceptions are the partitions from GetMountableVolumes, each wrapped in a
 * ServiceMountablePartition that carries the same task id. The IMayUseNesic setters reach the
 * inner object only when it reports IsNesic and also implements IMayUseNesic. The wrapped object
 * and the task id are held by ServiceMountableBase, and a serialization constructor lets the
 * wrapper be rebuilt from serialized data.
 */
using System;
using System.Collections.Generic;
using WelmeVio.Globalization;
using WelmeVio.Logging;
using System.Management;
using WelmeVio.Settings;
using WelmeVio.VSSInterop;

using System.Security.Principal;
using System.Runtime.Serialization;

using MountToolLib.Providers;
using MountToolLib.Providers.Mountable;

namespace MountToolLib.Providers.Mountable.VHDMountable
{
    [Serializable]
    [ClassSetting(ClassSectionType.Server)]
    public class ServiceVHDMountable : ServiceMountableBase, IVHDMountable, IMountable, IMayUseNesic
    {
        /// <summary>
        /// The task id is passed to the base and reused later for every partition wrapper
        /// GetMountableVolumes creates.
        /// </summary>
        public ServiceVHDMountable(Guid taskId, IVHDMountable inner)
            : base(taskId, inner)
        { }

        public ServiceVHDMountable(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        /// <summary>
        /// The as cast yields null when the wrapped object is not an IVHDMountable, so the
        /// forwarding members would then throw NullReferenceException.
        /// </summary>
        protected IVHDMountable Inner
        {
            get { return this.inner as IVHDMountable; }
        }

        #region IVHDMountable Members
        public bool IsNesic { get { return this.Inner.IsNesic; } }
        #endregion

        #region IMayUseNesic Members
        /// <summary>
        /// These setters are write-only; when IsNesic is false or the inner object lacks
        /// IMayUseNesic, the value is dropped silently. The same rule applies to Exclusive,
        /// ShowDrive, Removable and ForceUnmount.
        /// </summary>
        public bool ReadOnly
        {
            set
            {
                if (this.IsNesic)
                {
                    IMayUseNesic tmp = this.inner as IMayUseNesic;
                    if (tmp != null)
                        tmp.ReadOnly = value;
                }
            }
        }

        public bool Exclusive
        {
            set
            {
                if (this.IsNesic)
                {
                    IMayUseNesic tmp = this.inner as IMayUseNesic;
                    if (tmp != null)
                        tmp.Exclusive = value;
                }
            }
        }

        public bool ShowDrive
        {
            set
            {
                if (this.IsNesic)
                {
                    IMayUseNesic tmp = this.inner as IMayUseNesic;
                    if (tmp != null)
                        tmp.ShowDrive = value;
                }
            }
        }

        public bool Removable
        {
            set
            {
                if (this.IsNesic)
                {
                    IMayUseNesic tmp = this.inner as IMayUseNesic;
                    if (tmp != null)
                        tmp.Removable = value;
                }
            }
        }

        public bool ForceUnmount
        {
            set
            {
                if (this.IsNesic)
                {
                    IMayUseNesic tmp = this.inner as IMayUseNesic;
                    if (tmp != null)
                        tmp.ForceUnmount = value;
                }
            }
        }
        #endregion

        #region IVHDMountable Members


        public uint VHDPartitions
        {
            get { return this.Inner.VHDPartitions; }
        }

        public string SourcePath
        {
            get
            {
                return Inner.SourcePath;
            }
            set
            {
                Inner.SourcePath = value;
            }
        }

        /// <summary>
        /// Order is kept: inner partitions [a, b] become [wrapper(a), wrapper(b)], each tagged with
        /// this wrapper's taskId.
        /// </summary>
        public IMountablePartition[] GetMountableVolumes()
        {
            return
                new List<IMountablePartition>(Inner.GetMountableVolumes())
                    .ConvertAll<IMountablePartition>((IMountablePartition inner) => { return new ServiceMountablePartition(this.taskId, inner); })
                        .ToArray();
        }

        public bool MountViaDifferencingVhd
        {
            get { return this.Inner.MountViaDifferencingVhd; }
            set { this.Inner.MountViaDifferencingVhd = value; }
        }

        public void Reconnect(string child, string parent)
        {
            this.Inner.Reconnect(child, parent);
        }

        public string GetParent(string child)
        {
            return this.Inner.GetParent(child);
        }

        public void CreateDifferencing(string child, string parent)
        {
            this.Inner.CreateDifferencing(child, parent);
        }

        public int MountableVolumeNumberStartsFrom { get { return this.Inner.MountableVolumeNumberStartsFrom; } }

        #endregion

        #region IMountable Members

        public bool IsApiAvailable { get { return Inner.IsApiAvailable; } }

        #endregion
    }
}
