namespace WelmeVio.BA.Licensing
{
	/// <summary>
	/// What a licence may allow.
	/// </summary>
	public enum BACapabilities
	{
		CanInstall,
		GenerateHyperVDocumentation
	}
}
