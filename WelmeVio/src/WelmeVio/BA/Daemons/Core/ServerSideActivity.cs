using WelmeVio.Activities;
using WelmeVio.Commands.Remoting;

namespace WelmeVio.BA.Daemons.Core
{
	/// <summary>
	/// A handle on an activity kept in the service.
	/// </summary>
	public class ServerSideActivity
	{
		private ICommandInvoker invoker;
		private string key;

		internal ServerSideActivity(ICommandInvoker invoker, string key)
		{
			this.invoker = invoker;
			this.key = key;
		}

		/// <summary>
		/// A step of this activity, shown under it.
		/// </summary>
		public ServerSideActivity AddStep(string name, string description)
		{
			return new ServerSideActivity(invoker, (string)invoker.Invoke(FlexibleBADaemonProxy.Command("AddServerSideStep", key, name, description)));
		}

		public void Start()
		{
			invoker.Invoke(FlexibleBADaemonProxy.Command("StartActivity", key));
		}

		public object Detail
		{
			set { invoker.Invoke(FlexibleBADaemonProxy.Command("SetActivityDetail", key, value)); }
		}

		public void End(ActivityStatus status)
		{
			invoker.Invoke(FlexibleBADaemonProxy.Command("EndActivity", key, status));
		}
	}
}
