using System;
using System.Runtime.Serialization;
using WelmeVio.Settings;

namespace MountToolLib.Providers.Mountable
{
	/// <summary>
	/// A mountable handed out by the service for one task: it forwards to the mountable it wraps.
	/// The task id and the inner mountable are kept through serialization.
	/// </summary>
	[Serializable]
	[ClassSetting(ClassSectionType.Server)]
	public abstract class ServiceMountableBase : SettingsBase, IMountable
	{
		[Setting]
		protected Guid taskId;

		[Setting]
		protected IMountable inner;

		protected ServiceMountableBase(Guid taskId, IMountable inner)
		{
			this.taskId = taskId;
			this.inner = inner;
		}

		protected ServiceMountableBase(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public string ExposedPath
		{
			get { return inner.ExposedPath; }
			set { inner.ExposedPath = value; }
		}

		public bool IsMounted
		{
			get { return inner.IsMounted; }
		}

		public void Mount()
		{
			inner.Mount();
		}

		public void Unmount()
		{
			inner.Unmount();
		}
	}
}
