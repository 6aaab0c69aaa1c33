namespace WelmeVio.Tape
{
	/// <summary>
	/// A read reached the end of the data on the tape.
	/// </summary>
	public class NoMoreDataException : TapeException
	{
		public NoMoreDataException(string message)
			: base(message)
		{
		}
	}
}
