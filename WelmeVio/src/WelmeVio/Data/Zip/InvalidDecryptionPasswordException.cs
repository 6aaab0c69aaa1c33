using System;

namespace WelmeVio.Data.Zip
{
	/// <summary>
	/// Marks an encrypted entry read with a missing or wrong password.
	/// </summary>
	[Serializable]
	public class InvalidDecryptionPasswordException : Exception
	{
		public InvalidDecryptionPasswordException(string message)
			: base(message)
		{
		}
	}
}
