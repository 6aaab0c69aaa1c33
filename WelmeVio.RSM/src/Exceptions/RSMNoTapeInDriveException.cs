using System;

namespace WelmeVio.RSM.Exceptions
{
	/// <summary>
	/// The tape drive holds no tape.
	/// </summary>
	[Serializable]
	public class RSMNoTapeInDriveException : RSMException
	{
		public RSMNoTapeInDriveException(RSMException inner)
			: base(inner)
		{
		}
	}
}
