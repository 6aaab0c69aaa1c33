namespace WelmeVio.Commands.Remoting
{
	/// <summary>
	/// Where a server's remotable invoker is found.
	/// </summary>
	public interface IRemoteConnectionSpecification
	{
		string Url { get; }
	}
}
