namespace WelmeVio.Commands.Remoting
{
	/// <summary>
	/// Drops every command; its result is null.
	/// </summary>
	public class NoOpCommandInvoker : ICommandInvoker
	{
		public object Invoke(Command command)
		{
			return null;
		}
	}
}
