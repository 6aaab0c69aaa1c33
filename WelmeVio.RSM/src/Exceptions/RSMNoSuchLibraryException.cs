using System;

namespace WelmeVio.RSM.Exceptions
{
	/// <summary>
	/// No such library is known to Removable Storage.
	/// </summary>
	[Serializable]
	public class RSMNoSuchLibraryException : RSMException
	{
		public RSMNoSuchLibraryException(RSMException inner)
			: base(inner)
		{
		}

		public RSMNoSuchLibraryException(string message)
			: base((int)API.APIErrors.ERROR_OBJECT_NOT_FOUND, message)
		{
		}
	}
}
