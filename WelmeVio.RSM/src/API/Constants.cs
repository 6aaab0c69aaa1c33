namespace WelmeVio.RSM.API
{
	/// <summary>
	/// Win32 codes the session checks.
	/// </summary>
	internal static class Constants
	{
		public const int ERROR_INVALID_HANDLE = (int)APIErrors.ERROR_INVALID_HANDLE;
	}
}
