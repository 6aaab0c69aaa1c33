using System;

namespace WelmeVio.Diagnostics
{
	/// <summary>
	/// The user cancelled the operation.
	/// </summary>
	[Serializable]
	public class UserCancelledException : ApplicationException
	{
		public UserCancelledException()
			: base("Cancelled by the user")
		{
		}
	}
}
