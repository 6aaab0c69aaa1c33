/*
 * Wraps one partition for a service task. Mounting, unmounting and the exposed path all forward
 * through the base class to the wrapped partition.
 */
using System;
using System.Runtime.Serialization;
using WelmeVio.Settings;

namespace MountToolLib.Providers.Mountable
{
	/// <summary>
	/// One partition of a service VHD mountable.
	/// </summary>
	[Serializable]
	[ClassSetting(ClassSectionType.Server)]
	public class ServiceMountablePartition : ServiceMountableBase, IMountablePartition
	{
		public ServiceMountablePartition(Guid taskId, IMountablePartition inner)
			: base(taskId, inner)
		{
		}

		/// <summary>
		/// Deserialization constructor; the base restores the task id and the wrapped partition.
		/// </summary>
		public ServiceMountablePartition(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
