using WelmeVio.Commands.Remoting;

namespace WelmeVio.IO.Remoting
{
	/// <summary>
	/// Finds where the service takes volume commands.
	/// </summary>
	public static class VolumeRemotableCommandInvoker
	{
		public static IRemotableCommandInvoker CreateInstance(IRemoteConnectionSpecification connection)
		{
			return RemoteCommandInvoker.RetrieveServerInvoker(connection);
		}
	}
}
