using System;

namespace WelmeVio.Data.Zip
{
	/// <summary>
	/// Wraps every failure of a QuickZip operation; the message is shown to the user as it is.
	/// </summary>
	[Serializable]
	public class QuickZipException : Exception
	{
		public QuickZipException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
