/*
 * Forwards activity requests to the backup daemon through the given command invoker.
 */
using WelmeVio.Activities;
using WelmeVio.Commands.Remoting;

namespace WelmeVio.BA.Daemons.Core
{
	/// <summary>
	/// The activities kept by the backup daemon.
	/// </summary>
	public class ActivitiesProxy
	{
		private ICommandInvoker invoker;

		internal ActivitiesProxy(ICommandInvoker invoker)
		{
			this.invoker = invoker;
		}

		public ServerSideActivity CreateServerSideActivity(string name, string description)
		{
			// The daemon returns the key it stored the new activity under, and that key is handed
			// to the ServerSideActivity together with this invoker.
			return new ServerSideActivity(invoker, (string)invoker.Invoke(FlexibleBADaemonProxy.Command("CreateServerSideActivity", name, description)));
		}

		public Activity FetchActivity(string key)
		{
			// The daemon's FetchActivity gives null for an unknown key, so this can return null.
			return (Activity)invoker.Invoke(FlexibleBADaemonProxy.Command("FetchActivity", key));
		}
	}
}
