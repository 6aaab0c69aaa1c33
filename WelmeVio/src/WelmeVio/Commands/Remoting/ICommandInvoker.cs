namespace WelmeVio.Commands.Remoting
{
	/// <summary>
	/// Runs commands for a daemon proxy: on a daemon of this process, on the service's daemons over
	/// remoting, or nowhere.
	/// </summary>
	public interface ICommandInvoker
	{
		object Invoke(Command command);
	}
}
