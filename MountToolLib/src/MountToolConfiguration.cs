using System;

namespace MountToolLib
{
	/// <summary>
	/// What the program using the library sets up: who is told of mount changes.
	/// </summary>
	public static class MountToolConfiguration
	{
		private class NoAction : IDataChangedActor
		{
			public void DataChangedAction()
			{
			}
		}

		private static IDataChangedActor dataChangedActor = new NoAction();

		public static IDataChangedActor GetDataChangedActor()
		{
			return dataChangedActor;
		}

		public static void SetDataChangedActor(IDataChangedActor actor)
		{
			dataChangedActor = actor ?? new NoAction();
		}

		public static ISnapshotMountable CreateSnapshotMountable(Guid taskId, IVSSBackupLocationProperties properties)
		{
			throw new NotSupportedException("Mounting a VSS snapshot backup is not available");
		}
	}
}
