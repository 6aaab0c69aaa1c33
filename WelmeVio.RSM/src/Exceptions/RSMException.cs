using System;

namespace WelmeVio.RSM.Exceptions
{
	/// <summary>
	/// A failure of Removable Storage, with its Win32 or NTMS error code.
	/// </summary>
	[Serializable]
	public class RSMException : Exception
	{
		private int errorCode;

		public RSMException(int errorCode, string message)
			: base(message)
		{
			this.errorCode = errorCode;
		}

		protected RSMException(RSMException inner)
			: base(inner.Message, inner)
		{
			errorCode = inner.ErrorCode;
		}

		public int ErrorCode { get { return errorCode; } }
	}
}
