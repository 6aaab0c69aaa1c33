namespace MountToolLib
{
	/// <summary>
	/// Mounts a VSS snapshot backup.
	/// </summary>
	public interface ISnapshotMountable
	{
	}
}
