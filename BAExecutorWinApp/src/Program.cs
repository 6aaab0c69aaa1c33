/*
 * Turns the command line into an execution key and an optional NetOnlyID count, then hands control
 * to the inherited Main of ExceptionCatchingProgram. Through its overrides, the program supplies
 * the BAExecutor form and configures remoting. PostInitialize installs IPC-based proxies for
 * logging, settings, the BA daemons and volume commands. PostFinalize removes the remoting
 * channels again. Any failure while parsing the arguments prints a usage text and sets exit code
 * 1.
 */
using System;
using System.Windows.Forms;
using WelmeVio.Logging;

namespace BAExecutorWinApp
{
	public class Program : WelmeVio.ExceptionCatchingProgram
	{
		/// <summary>
		/// The first argument is lower-cased before it is compared with this value. BAExecutor
		/// compares its key with this same field to choose the connection-test path instead of a
		/// backup run.
		/// </summary>
		public static readonly string paramTestConnection = "tc";

		private string executionKey;
		private int numNetOnlyIDs;

		private static void Main( string [] args )
		{
			WelmeVio.VSSInterop.ComSecurity.InitializeSecurity();			

			try
			{
				string executionKey = String.Empty;

				// An empty args array throws here, and the catch below turns that into the usage
				// message. A non-numeric second argument ends the same way through int.Parse.
				if ( args[ 0 ].ToLower() == paramTestConnection )
				{
					executionKey = paramTestConnection;
				}
				else
				{
					// Backup keys are passed through ExecutionKey, and its Key value is what the
					// form later loads.
					executionKey = new WelmeVio.BA.BackupJobs.ExecutionKey( args[ 0 ] ).Key;
				}

				// This stays 0 when the argument is omitted. The form treats a value below 1 as a
				// reason to relaunch under NetOnlyID credentials if the backup engine requires
				// them.
				int numNetOnlyIDs = 0;

				if ( args.Length > 1 )
				{
					numNetOnlyIDs = int.Parse( args[ 1 ] );
				}

				Program program = new Program( executionKey, numNetOnlyIDs );
				program.Main();

			}
			catch
			{
				string usageMessage = @"Usage: BAExecutor <execution key> | {1}{0}" +
					@"where <execution key> is <job key>.<job seq>, eg '1.2'{0}" +
					@"'{1}' stands for Test Connection, which requires TestConnection.config file in BA temp folder.";

				// In the usage text, {0} becomes a line break and {1} becomes the test-connection
				// parameter.
				string message = String.Format( usageMessage, Environment.NewLine, paramTestConnection );

				Console.WriteLine( message );
				Environment.ExitCode = 1;
			}
		}
		
		public Program( string executionKey, int numNetOnlyIDs )
		{
			this.executionKey = executionKey;
			this.numNetOnlyIDs = numNetOnlyIDs;
		}

		protected override System.Windows.Forms.Form CreateMainForm()
		{
			EventLog.LogDebug( "BAEXEC", "BAExecutor process started, hooked up, and ready to go" );

			// The form receives the values parsed in the static Main.
			return new BAExecutor( executionKey, numNetOnlyIDs );
		}

		protected override void PostInitialize()
		{
			// Standard setup of services
			WelmeVio.Daemons.WelmeVioDaemonRemotingConfiguration.SetupRemotingAsClientWithChannels();

			// Set up the BADaemon stuff, once we have fully remotifield the
			// commands don't have to be told to use remoting
			// since this exe is started and stopped frequently we use ipc connections		
			WelmeVio.BA.Daemons.BADaemonRemotingConfiguration.SetupRemotingAsClientWithChannels();

			WelmeVio.Daemons.StandardLogging.StandardLoggingDaemonProxy.SetInstance( new WelmeVio.Daemons.StandardLogging.StandardLoggingDaemonCommandInvoker( new WelmeVio.Commands.Remoting.IpcConnectionSpecification() ) );

			// Settings proxy
			WelmeVio.Daemons.Settings.SettingsDaemonProxy.SetInstance(
												new WelmeVio.BA.Daemons.Core.BADaemonCommandInvoker(
												new WelmeVio.Commands.Remoting.IpcConnectionSpecification() ),
													true );

			WelmeVio.BA.Daemons.Core.FlexibleBADaemonProxy.SetInstance(
				new WelmeVio.BA.Daemons.Core.BADaemonCommandInvoker(
				new WelmeVio.Commands.Remoting.IpcConnectionSpecification() ), false);

			// Set up the BackupEngines Daemon proxy
			WelmeVio.BA.BackupEngines.Daemons.Core.BADaemonProxy.SetInstance(
					new WelmeVio.BA.Daemons.Core.BADaemonCommandInvoker(
					new WelmeVio.Commands.Remoting.IpcConnectionSpecification() ) );

			// Set up the VolumeRemotingProxy
			WelmeVio.Commands.Remoting.RemotableCommandInvokerRetriever remotableCommandInvokerRetriever = null;
			WelmeVio.Commands.Remoting.IpcConnectionSpecification connection = new WelmeVio.Commands.Remoting.IpcConnectionSpecification();

			// The delegate lets RemoteCommandInvoker build a volume command invoker for each
			// connection it is given.
			remotableCommandInvokerRetriever = new WelmeVio.Commands.Remoting.RemotableCommandInvokerRetriever( RetrieveRemotableCommandInvoker );
			WelmeVio.IO.Remoting.VolumeRemotingProxy.SetInstance(
				new WelmeVio.Commands.Remoting.RemoteCommandInvoker( connection, remotableCommandInvokerRetriever ) );

			// These switches are set only after every proxy above has been installed.
			WelmeVio.Settings.SettingsBase.UseServer = true;
			WelmeVio.Daemons.StandardLogging.StandardLoggingDaemonProxy.UseServer = true;
		}

		/// <summary>
		/// Removes the channels that PostInitialize registered.
		/// </summary>
		protected override void PostFinalize()
		{
			// For completeness sake... clean up the channels if we exit gracefully
			WelmeVio.Runtime.Remoting.RemotingConfigurationEx.CleanupChannels();
		}

		#region Remoting proxy methods
		private static WelmeVio.Commands.Remoting.IRemotableCommandInvoker RetrieveRemotableCommandInvoker( WelmeVio.Commands.Remoting.IRemoteConnectionSpecification connection )
		{
			return WelmeVio.IO.Remoting.VolumeRemotableCommandInvoker.CreateInstance( connection );
		}
		#endregion
	}
}
