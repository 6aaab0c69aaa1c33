using System;

namespace WelmeVio.RSM.Exceptions
{
	/// <summary>
	/// A resource that Removable Storage needs is held or missing, so the request is blocked.
	/// </summary>
	[Serializable]
	public class RSMBlockedException : RSMException
	{
		public RSMBlockedException(string message)
			: base((int)API.APIErrors.ERROR_RESOURCE_NOT_PRESENT, message)
		{
		}
	}
}
