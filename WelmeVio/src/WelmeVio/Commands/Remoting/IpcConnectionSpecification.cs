namespace WelmeVio.Commands.Remoting
{
	/// <summary>
	/// The service's local IPC endpoint, where every daemon of the service answers.
	/// </summary>
	public class IpcConnectionSpecification : IRemoteConnectionSpecification
	{
		public const string ObjectUri = "Commands";

		public static string PortName
		{
			get
			{
				RemotingSettings.Read();
				return RemotingSettings.IpcPortName;
			}
		}

		private readonly string portName = PortName;

		public string Url { get { return "ipc://" + portName + "/" + ObjectUri; } }
	}
}
