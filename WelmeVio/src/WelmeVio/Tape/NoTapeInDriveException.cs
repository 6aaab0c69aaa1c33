namespace WelmeVio.Tape
{
	/// <summary>
	/// The drive holds no tape.
	/// </summary>
	public class NoTapeInDriveException : TapeException
	{
		public NoTapeInDriveException(string message)
			: base(message)
		{
		}
	}
}
