using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels.Tcp;
using WelmeVio.BA.Daemons.Core;
using WelmeVio.Commands.Remoting;
using WelmeVio.Daemons.Settings;
using WelmeVio.Daemons.StandardLogging;
using WelmeVio.Logging;

namespace WelmeVio.BackupAssist.Services
{
	/// <summary>
	/// The service engine: runs the service's daemons (logging, settings, backup) and serves them
	/// to other processes on the IPC endpoint of IpcConnectionSpecification.
	/// </summary>
	public class BackupAssistService : IDisposable
	{
		private IStoppableService host;
		private StandardLoggingCommandDaemon loggingDaemon;
		private SettingsCommandDaemon settingsDaemon;
		private BADaemon backupDaemon;
		private DaemonCommandServer server;
		private IpcServerChannel channel;
		private TcpServerChannel tcpChannel;
		private bool killed;

		private BackupAssistService(IStoppableService host)
		{
			this.host = host;
		}

		public static BackupAssistService CreateInstance(IStoppableService host)
		{
			BackupAssistService service = new BackupAssistService(host);
			service.Start();
			return service;
		}

		private void Start()
		{
			loggingDaemon = StandardLoggingCommandDaemon.CreateInstance();
			settingsDaemon = SettingsCommandDaemon.CreateInstance();
			backupDaemon = BADaemon.CreateInstance();
			server = new DaemonCommandServer(loggingDaemon, settingsDaemon, backupDaemon);

			channel = new IpcServerChannel("ipc server", IpcConnectionSpecification.PortName);
			ChannelServices.RegisterChannel(channel, false);
			// The consoles of other machines reach the service over TCP, here on this machine only.
			tcpChannel = new TcpServerChannel(new System.Collections.Hashtable { { "name", "tcp server" }, { "port", RemotingSettings.TcpPort }, { "bindTo", "127.0.0.1" } }, null);
			ChannelServices.RegisterChannel(tcpChannel, false);
			RemotingServices.Marshal(server, IpcConnectionSpecification.ObjectUri);
			EventLog.LogEvent(EventLevel.Information, "BackupAssistService", "Service started, serving " + new IpcConnectionSpecification().Url
				+ " and " + new TcpConnectionSpecification("127.0.0.1", RemotingSettings.TcpPort).Url);
		}

		/// <summary>
		/// Stops serving and stops the daemons; a second call does nothing.
		/// </summary>
		public void Kill()
		{
			lock (this)
			{
				if (killed)
					return;
				killed = true;
			}
			RemotingServices.Disconnect(server);
			channel.StopListening(null);
			ChannelServices.UnregisterChannel(channel);
			tcpChannel.StopListening(null);
			ChannelServices.UnregisterChannel(tcpChannel);
			EventLog.LogEvent(EventLevel.Information, "BackupAssistService", "Service stopped");
			loggingDaemon.Kill();
			settingsDaemon.Kill();
			backupDaemon.Kill();
		}

		public void Dispose()
		{
			Kill();
		}
	}
}
