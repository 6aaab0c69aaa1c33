namespace WelmeVio.Tape
{
	/// <summary>
	/// A failure of a tape drive or of the tape in it.
	/// </summary>
	public class TapeException : System.Exception
	{
		public TapeException(string message)
			: base(message)
		{
		}
	}
}
