namespace MountToolUI.MountImageWizard
{
	/// <summary>
	/// Whether the chosen drives are mounted at drive letters or their VHD files copied to a folder.
	/// </summary>
	public enum RestoreDestinationType
	{
		MountVHD,
		CopyVHDFileToPath
	}
}
