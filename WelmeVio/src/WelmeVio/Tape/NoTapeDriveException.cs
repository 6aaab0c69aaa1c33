namespace WelmeVio.Tape
{
	/// <summary>
	/// The tape drive does not exist.
	/// </summary>
	public class NoTapeDriveException : TapeException
	{
		public NoTapeDriveException(string message)
			: base(message)
		{
		}
	}
}
