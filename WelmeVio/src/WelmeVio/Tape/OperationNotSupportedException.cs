namespace WelmeVio.Tape
{
	/// <summary>
	/// The drive cannot do what was asked.
	/// </summary>
	public class OperationNotSupportedException : TapeException
	{
		public OperationNotSupportedException(string message)
			: base(message)
		{
		}
	}
}
