using System;

namespace WelmeVio.Commands.Remoting
{
	/// <summary>
	/// Sends each command to the remotable invoker that the retriever finds for the connection.
	/// </summary>
	public class RemoteCommandInvoker : ICommandInvoker
	{
		private IRemoteConnectionSpecification connection;
		private RemotableCommandInvokerRetriever retriever;

		public RemoteCommandInvoker(IRemoteConnectionSpecification connection, RemotableCommandInvokerRetriever retriever)
		{
			this.connection = connection;
			this.retriever = retriever;
		}

		/// <summary>
		/// Finds the service's own remotable invoker at the connection's URL.
		/// </summary>
		public static IRemotableCommandInvoker RetrieveServerInvoker(IRemoteConnectionSpecification connection)
		{
			return (IRemotableCommandInvoker)Activator.GetObject(typeof(IRemotableCommandInvoker), connection.Url);
		}

		public object Invoke(Command command)
		{
			return retriever(connection).Invoke(command);
		}
	}
}
