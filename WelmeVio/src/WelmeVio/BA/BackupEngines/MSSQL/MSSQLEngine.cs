namespace WelmeVio.BA.BackupEngines.MSSQL
{
	/// <summary>
	/// The engine that backs up Microsoft SQL Server databases.
	/// </summary>
	public class MSSQLEngine
	{
		private readonly EngineCapabilities engineCapabilities = new EngineCapabilities();

		public EngineCapabilities EngineCapabilities { get { return engineCapabilities; } }
	}
}
