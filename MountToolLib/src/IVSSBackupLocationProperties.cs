namespace MountToolLib
{
	/// <summary>
	/// A backup location kept as a VSS snapshot.
	/// </summary>
	public interface IVSSBackupLocationProperties : IBackupLocationProperties
	{
	}
}
