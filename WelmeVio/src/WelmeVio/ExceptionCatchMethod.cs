namespace WelmeVio
{
	/// <summary>
	/// Where an exception was caught by an ExceptionCatchingProgram.
	/// </summary>
	public enum ExceptionCatchMethod
	{
		ThreadException,
		UnhandledException
	}
}
