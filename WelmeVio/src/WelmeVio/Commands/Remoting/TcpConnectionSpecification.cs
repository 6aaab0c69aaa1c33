namespace WelmeVio.Commands.Remoting
{
	/// <summary>
	/// A service on a machine of the network, over TCP at its port.
	/// </summary>
	public class TcpConnectionSpecification : IRemoteConnectionSpecification
	{
		private readonly string host;
		private readonly int port;

		public TcpConnectionSpecification(string host, int port)
		{
			this.host = host;
			this.port = port;
		}

		public string Url { get { return "tcp://" + host + ":" + port + "/" + IpcConnectionSpecification.ObjectUri; } }
	}
}
