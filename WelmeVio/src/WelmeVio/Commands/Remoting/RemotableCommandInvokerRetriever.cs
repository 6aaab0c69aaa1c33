namespace WelmeVio.Commands.Remoting
{
	/// <summary>
	/// Gets the remotable invoker behind a connection.
	/// </summary>
	public delegate IRemotableCommandInvoker RemotableCommandInvokerRetriever(IRemoteConnectionSpecification connection);
}
