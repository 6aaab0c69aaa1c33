using System.Collections;
using WelmeVio.Daemons.Settings;
using WelmeVio.Settings;

namespace WelmeVio.Commands.Remoting
{
	/// <summary>
	/// Where the service listens: the name of its IPC port and its TCP port on 127.0.0.1, kept in the
	/// settings store of the data root (so that services with other data roots can run beside it).
	/// </summary>
	public static class RemotingSettings
	{
		private const string DefaultIpcPortName = "BackupAssist";
		private const int DefaultTcpPort = 31200;

		[StaticSetting] public static string IpcPortName = DefaultIpcPortName;
		[StaticSetting] public static int TcpPort = DefaultTcpPort;

		/// <summary>
		/// Reads them from the store's file itself, since the server cannot be asked before it is found.
		/// </summary>
		internal static void Read()
		{
			Hashtable values = SettingsCommandDaemon.Read(typeof(RemotingSettings).FullName);
			IpcPortName = values != null && values.ContainsKey("IpcPortName") ? (string)values["IpcPortName"] : DefaultIpcPortName;
			TcpPort = values != null && values.ContainsKey("TcpPort") ? (int)values["TcpPort"] : DefaultTcpPort;
		}
	}
}
