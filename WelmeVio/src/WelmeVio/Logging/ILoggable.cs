namespace WelmeVio.Logging
{
	/// <summary>
	/// A class that logs under its own category.
	/// </summary>
	public interface ILoggable
	{
		ILogCategory LogCategory { get; }
	}
}
