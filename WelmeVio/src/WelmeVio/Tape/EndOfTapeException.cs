namespace WelmeVio.Tape
{
	/// <summary>
	/// A read or write reached the physical end of the tape.
	/// </summary>
	public class EndOfTapeException : TapeException
	{
		public EndOfTapeException(string message)
			: base(message)
		{
		}
	}
}
