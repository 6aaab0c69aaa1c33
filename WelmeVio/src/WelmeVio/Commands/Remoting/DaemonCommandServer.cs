using System;
using System.Collections.Generic;
using WelmeVio.Daemons;

namespace WelmeVio.Commands.Remoting
{
	/// <summary>
	/// The remotable invoker a service publishes: hands each command to the daemon it names.
	/// </summary>
	public class DaemonCommandServer : MarshalByRefObject, IRemotableCommandInvoker
	{
		private Dictionary<string, CommandDaemon> daemons = new Dictionary<string, CommandDaemon>();

		public DaemonCommandServer(params CommandDaemon[] daemons)
		{
			foreach (CommandDaemon daemon in daemons)
				this.daemons[daemon.GetType().Name] = daemon;
		}

		public object Invoke(Command command)
		{
			CommandDaemon daemon;
			if (!daemons.TryGetValue(command.Daemon, out daemon))
				throw new InvalidOperationException("The service has no daemon " + command.Daemon);
			return daemon.Execute(command);
		}

		/// <summary>
		/// Served for as long as the service runs.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
}
