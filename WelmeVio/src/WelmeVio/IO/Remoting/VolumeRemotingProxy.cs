using WelmeVio.Commands.Remoting;

namespace WelmeVio.IO.Remoting
{
	/// <summary>
	/// The invoker through which volume operations reach the service.
	/// </summary>
	public static class VolumeRemotingProxy
	{
		private static ICommandInvoker invoker;

		public static void SetInstance(ICommandInvoker commandInvoker)
		{
			invoker = commandInvoker;
		}
	}
}
