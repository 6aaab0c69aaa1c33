namespace WelmeVio.Logging
{
	/// <summary>
	/// How serious a logged error is.
	/// </summary>
	public enum ErrorLevel
	{
		Debug,
		LEVEL_2,
		Medium,
		Error
	}
}
