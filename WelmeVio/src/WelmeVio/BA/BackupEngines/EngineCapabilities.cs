namespace WelmeVio.BA.BackupEngines
{
	/// <summary>
	/// What a backup engine can do, handed to the destinations it writes to.
	/// </summary>
	public class EngineCapabilities
	{
	}
}
