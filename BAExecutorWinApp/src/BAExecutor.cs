using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using WelmeVio.Settings;
using WelmeVio.BA.BackupJobs;
using WelmeVio.BA.BackupDestinations;
using System.Net;

namespace BAExecutorWinApp
{
	/// <summary>
	/// Hidden, borderless form that either runs a connection test or one backup job, then closes
	/// itself to end the process.
	/// </summary>
	public class BAExecutor : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		static BAExecutor()
		{
			// Runs once, before any instance is built, so the form and its Load handler already
			// see the static settings.
			StaticSettings.Load( typeof( BAExecutor ) );
		}

		private string executionKey;
		private int numNetOnlyIDs;

		public BAExecutor(string executionKey, int numNetOnlyIDs)
		{
			this.numNetOnlyIDs = numNetOnlyIDs;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.executionKey = executionKey;
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(0, 0);
			this.ControlBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BAExecutor";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
			this.Load += new System.EventHandler(this.BAExecutor_Load);
			this.ResumeLayout(false);

		}
		#endregion


		private Executor executor;

		private void BAExecutor_Load(object sender, System.EventArgs e)
		{
			// The "tc" key is passed as-is by Main, so this comparison is exact.
			if ( Program.paramTestConnection == this.executionKey )
			{
				bool runTest = true;

				// the process who started this one does not have to fulfill the time out
				// we will wait for a max of one second all the our own
				// time-out trackeing should be done in the main process
				int timeout = 0;

				while ( runTest )
				{
					try
					{
						ConnectionTester tester = ConnectionTester.CreateConnectionTesterFromSettings();
						// The tester is rebuilt from settings on each pass, so a test process that
						// appears later is picked up on a later pass.
						if ( tester.HasInfoAboutStartedTestProcess )
						{
							tester.PerformTest();
							break;
						}
						else if ( timeout > ConnectionTester.TimeoutValueInSeconds )
						{
							tester.TestCompleted = true;
							tester.TestDetails = new System.TimeoutException().Message;
							tester.SaveToFile();
							break;
						}
					}				
					catch ( System.IO.FileNotFoundException ex )
					{
						// This catch must stay before the IOException catch because
						// FileNotFoundException derives from it. Both catches save the error as a
						// completed test result so the waiting side is not left polling.
						runTest = false;

						ConnectionTester tester = ConnectionTester.CreateConnectionTesterFromSettings();
						tester.TestCompleted = true;
						tester.TestDetails = ex.Message;
						tester.SaveToFile();
					}
					catch ( System.IO.IOException ex )
					{
						runTest = false;

						ConnectionTester tester = ConnectionTester.CreateConnectionTesterFromSettings();
						tester.TestCompleted = true;
						tester.TestDetails = ex.Message;
						tester.SaveToFile();
					}

					if ( ! runTest )
						break;

					timeout++;
					Thread.Sleep( 1000 );
				}

				this.Close();
			}
			else
			{
			
				// Wait for the data to be flushed first
				int numTries = 0;
				BackupJobExecution backupJobExecution = new BackupJobExecution( executionKey );
				// This allows at most 30 one-second reloads. The postfix increment tests the old
				// count, so the reload stops after the thirtieth sleep.
				while ( backupJobExecution.CurrentStatus != BackupExecutionStatus.Pending && numTries++ < 30 )
				{
					Thread.Sleep(1000);
					backupJobExecution.LoadSettings();
				}

				// Log an error if timed out or status is wrong
				if ( backupJobExecution.CurrentStatus == BackupExecutionStatus.New )
				{
					WelmeVio.Logging.EventLog.LogError(
						WelmeVio.Logging.ErrorLevel.Error,
						"BAExecutorWinApp",
						"BAE002",
						"Error - the backup execution failed to load. Execution key: " + executionKey
						);
					Close();
					return;
				}
				else if ( backupJobExecution.CurrentStatus != BackupExecutionStatus.Pending )
				{
					// Any other status that is not Pending is only logged, and the job still runs
					// below.
					WelmeVio.Logging.EventLog.LogError(
						WelmeVio.Logging.ErrorLevel.Error,
						"BAExecutorWinApp",
						"BAE001",
						"Warning - the backup execution status is not 'pending' as expected. The status is " + backupJobExecution.CurrentStatus.ToString() + " for execution " + executionKey
					);
				}

				// if we are a NetOnlyID backup and we don't have the incoming network connection, do that now and relaunch
				if ( backupJobExecution.BackupEngine.IsNetOnlyIDRequired && ( this.numNetOnlyIDs < 1 ) )
				{
					// Status goes back to New while the helper starts. A relaunched instance waits
					// in the loop above until Pending is saved again along with ExecutorProcessId.
					backupJobExecution.ServiceLaunchedProcessId = Process.GetCurrentProcess().Id;
					backupJobExecution.CurrentStatus = BackupExecutionStatus.New;
					backupJobExecution.SaveSettings();

					// The relaunch happens only while the count is below 1, and the count is
					// passed on to the helper process.
					BAExecutorHelper helperExecutor = new BAExecutorHelper(executionKey, this.numNetOnlyIDs,
						new NetworkCredential( backupJobExecution.BackupEngine.NetOnlyIDUserName,
						backupJobExecution.BackupEngine.NetOnlyIDPassword,
						backupJobExecution.BackupEngine.NetOnlyIDDomain ) );

					backupJobExecution.ExecutorProcessId = helperExecutor.Start();
					backupJobExecution.CurrentStatus = BackupExecutionStatus.Pending;
					backupJobExecution.SaveSettings();

					Close();
					return;
				}
				else
				{
					executor = new Executor( backupJobExecution, this );
					executor.ExecutionComplete += new ExecutionCompleteEventHandler(executor_ExecutionComplete);
					// Initialize and run
					executor.Initialize();
					// RunAsync returns at once. The form stays open until ExecutionComplete closes
					// it.
					executor.RunAsync();
				}
			}
			Visible = false;
		}

		private void executor_ExecutionComplete(object sender, ExecutionCompleteEventArgs args)
		{
			Close();
		}
	}
}
