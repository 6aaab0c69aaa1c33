/*
 * Runs one backup job on demand from the command line, with no main window. Main requires at least
 * one argument and passes all of them to the instance. PostInitialize sets up client remoting and
 * the daemon proxies, fetches the job named by the first argument, and reads the remaining flags.
 * It then calls RunNow on the job's backup scheme and sends the run time back through
 * UpdateJobForRunNow. Any exception in that sequence is shown in a message box instead of
 * escaping.
 */
using System;
using WelmeVioDaemons = WelmeVio.Daemons;
using System.Windows.Forms;
using WelmeVio;
using WelmeVio.Daemons;
using WelmeVio.BA;
using WelmeVio.BA.Daemons;
using WelmeVio.BA.Daemons.Core;
using WelmeVio.BA.BackupSchemes;
using WelmeVio.Daemons.Settings;
using WelmeVio.Daemons.StandardLogging;
using WelmeVio.BA.BackupJobs;
using WelmeVio.Commands.Remoting;
using WelmeVio.Runtime.Remoting;



namespace BackupAssistManualLauncher
{
	public class Program : ExceptionCatchingProgram
	{
		[STAThread]
		static void Main(string[] args)
		{
			// The first argument is the job identifier given to FetchJob, so a call without
			// arguments fails here, before any remoting is set up.
			if(args.Length == 0)
				throw new System.ArgumentException();

			Program program = new Program(args);
			program.Main();
		}

		string[] args;

		string invalidParameter = "Invalid parameter.\n-u : unattended\n-d : don't disable scheduled backup\n-i : unattended and don't disable scheduled backup";

		public Program(string[] args)
		{
			this.args = args;
		}

		protected override Form CreateMainForm()
		{
			return null;
		}

		protected override void PostInitialize()
		{
			try
			{
				// Initialize remoting
				WelmeVioDaemons.WelmeVioDaemonRemotingConfiguration.SetupRemotingAsClientWithChannels();
				BADaemonRemotingConfiguration.SetupRemotingAsClientWithChannels();

				// Proxies
				StandardLoggingDaemonProxy.SetInstance(new StandardLoggingDaemonCommandInvoker(new IpcConnectionSpecification()));
				SettingsDaemonProxy.SetInstance(new BADaemonCommandInvoker(new IpcConnectionSpecification()), true);
				FlexibleBADaemonProxy.SetInstance(new BADaemonCommandInvoker(new IpcConnectionSpecification()), false);

				BackupJob backupJob = FlexibleBADaemonProxy.Instance.Jobs.FetchJob(args[0]);

				bool runUnattended = false;
				// Defaults are an interactive run that disables the scheduled backup; flags can
				// only change these towards unattended or keeping the schedule.
				bool disableScheduled = true;

				if(args.Length > 1)
				{
					for(int i = 1; i < args.Length; i++)
					{
						// Stops Substring(0, 2) from throwing; a one-character argument shows the
						// usage text and ends without running anything.
						if(args[i].Length < 2)
						{
							MessageBox.Show(invalidParameter);
							return;
						}

						// For example, "-D" gives "-d" and "Unattended" gives "un". Combining "-u"
						// and "-d" sets the same two flags as "-i". Other two-character prefixes
						// are ignored without a message.
						string param = args[i].ToLower().Substring(0, 2);

						// Only the first two characters are compared, so "-unattended" matches
						// "-u"; "-u" and "-i" make the run unattended, as the usage text says.
						if(param == "/u" || param == "-u" || param == "un")
						{
							runUnattended = true;
						}

						if(param == "/i" || param == "-i" || param == "in")
						{
							runUnattended = true;
							disableScheduled = false;
						}

						if(param == "/d" || param == "-d" || param == "dd")
						{
							disableScheduled = false;
						}
					}
				}

				// Invoke the command on the backupscheme directly 
				RunNowConfiguration runNowConfig;
				// If RunNow returns false, the method returns before UpdateJobForRunNow, so the
				// job is not updated.
				if(!backupJob.Destination.BackupScheme.RunNow(runUnattended, out runNowConfig, disableScheduled))
					return;

				// Update the job's fields (runNowCount and lastRunNowDateTime) and send it back to BADaemon
				string statusMessage;
				FlexibleBADaemonProxy.Instance.Jobs.UpdateJobForRunNow(backupJob, runNowConfig.RunNowTime, out statusMessage);
			}
			catch (Exception e)
			{
				// Notification of service not running, with the error that occurred
				MessageBox.Show("Communication with the BackupAssist service failed.  Please make sure that the service is running.\n\n" + e.Message);
			}
		}

		/// <summary>
		/// Pairs with the remoting setup calls at the start of PostInitialize.
		/// </summary>
		protected override void PostFinalize()
		{
			// Cleanup
			RemotingConfigurationEx.CleanupChannels();
		}
	}
}
