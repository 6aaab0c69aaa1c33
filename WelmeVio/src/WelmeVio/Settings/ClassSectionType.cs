namespace WelmeVio.Settings
{
	/// <summary>
	/// Where the settings of a class are kept.
	/// </summary>
	public enum ClassSectionType
	{
		MemoryOnly,
		Server
	}
}
