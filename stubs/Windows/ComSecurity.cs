// Stand-in for the Windows COM security set-up (CoInitializeSecurity): Linux has no COM, so there
// is nothing to set up.
namespace WelmeVio.VSSInterop
{
	public static class ComSecurity
	{
		public static void InitializeSecurity()
		{
		}
	}
}
