namespace WelmeVio.Commands.Remoting
{
	/// <summary>
	/// The invoker that a server publishes to other processes.
	/// </summary>
	public interface IRemotableCommandInvoker
	{
		object Invoke(Command command);
	}
}
