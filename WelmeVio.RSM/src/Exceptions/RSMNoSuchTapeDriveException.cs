using System;

namespace WelmeVio.RSM.Exceptions
{
	/// <summary>
	/// No such tape drive is known to Removable Storage.
	/// </summary>
	[Serializable]
	public class RSMNoSuchTapeDriveException : RSMException
	{
		public RSMNoSuchTapeDriveException(RSMException inner)
			: base(inner)
		{
		}
	}
}
