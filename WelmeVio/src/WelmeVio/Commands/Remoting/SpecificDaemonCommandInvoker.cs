using WelmeVio.Daemons;

namespace WelmeVio.Commands.Remoting
{
	/// <summary>
	/// Runs every command on one daemon of this process.
	/// </summary>
	public class SpecificDaemonCommandInvoker : ICommandInvoker
	{
		private CommandDaemon daemon;

		public SpecificDaemonCommandInvoker(CommandDaemon daemon)
		{
			this.daemon = daemon;
		}

		public object Invoke(Command command)
		{
			return daemon.Execute(command);
		}
	}
}
