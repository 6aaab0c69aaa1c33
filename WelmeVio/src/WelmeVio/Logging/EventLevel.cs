namespace WelmeVio.Logging
{
	/// <summary>
	/// How important a logged event is.
	/// </summary>
	public enum EventLevel
	{
		Debug,
		Information,
		Medium,
		Warning,
		Error,
		Critical
	}
}
