namespace WelmeVio.Logging
{
	/// <summary>
	/// The category that a class logs under.
	/// </summary>
	public interface ILogCategory
	{
		string Category { get; }
	}
}
