namespace WelmeVio.Tape
{
	/// <summary>
	/// A read met a filemark, which it has passed.
	/// </summary>
	public class FilemarkReachedException : TapeException
	{
		public FilemarkReachedException(string message)
			: base(message)
		{
		}
	}
}
