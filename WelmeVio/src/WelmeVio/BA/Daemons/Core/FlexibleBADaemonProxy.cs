using WelmeVio.Commands.Remoting;

namespace WelmeVio.BA.Daemons.Core
{
	/// <summary>
	/// Reaches the backup daemon through the invoker set here: its jobs and its activities.
	/// </summary>
	public class FlexibleBADaemonProxy
	{
		private static FlexibleBADaemonProxy instance;
		private readonly JobsProxy jobs;
		private readonly ActivitiesProxy activities;

		public FlexibleBADaemonProxy(ICommandInvoker invoker)
		{
			jobs = new JobsProxy(invoker);
			activities = new ActivitiesProxy(invoker);
		}

		/// <summary>
		/// The backup daemon answers every call itself, so the route needs no switch.
		/// </summary>
		public static void SetInstance(ICommandInvoker invoker, bool throughBADaemon)
		{
			instance = new FlexibleBADaemonProxy(invoker);
		}

		public static FlexibleBADaemonProxy Instance { get { return instance; } }

		public JobsProxy Jobs { get { return jobs; } }

		public ActivitiesProxy Activities { get { return activities; } }

		internal static Command Command(string method, params object[] arguments)
		{
			return new Command(typeof(BADaemon).Name, method, arguments);
		}
	}
}
