namespace MountToolLib.Providers.Mountable
{
	/// <summary>
	/// What is found at a mount point.
	/// </summary>
	public enum MountStatusIs
	{
		NotMounted,
		PathExists,
		PathHasContents,
		Mounted
	}
}
