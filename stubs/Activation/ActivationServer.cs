// Stand-in for the vendor's activation server, which activates and deactivates product keys over
// the internet: it is not here, so it refuses
// every request.
namespace WelmeVio.Licensing
{
	public static class ActivationServer
	{
		public static bool Activate(string productKey)
		{
			return false;
		}

		public static bool Deactivate(string productKey, string activationCode)
		{
			return false;
		}
	}
}
