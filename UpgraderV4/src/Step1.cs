/*
 * Shows the single migration page of the wizard and runs the migration from it. The nested
 * Step1Controller names seven activities under one root, and DoActivities runs them in a fixed
 * order: stop the service, set up an in-process logging daemon and proxies, copy the data,
 * activate legacy product keys, kill the logging daemon, start the service, then restart it. The
 * page binds that tree to its activity view in WizardInitialize and runs it from the Begin
 * migration button. Next stays disabled until a run with no failed step, and QueryMoveNext can
 * launch BackupAssist.exe as the wizard moves on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using WelmeVio.Threading;
using WelmeVio.Windows.Forms.Wizard;

using WelmeVio.BackupAssist.Setup;
using System.Windows.Forms;

using WelmeVio.Preferences;
using WelmeVio.Licensing;
using BackupAssist.UI.ContentPanels.GlobalSettings.Activation;
using WelmeVio.Activities;
using WelmeVio.BA.Activities.Controls;
using WelmeVio.BA.Daemons.Core;
using WelmeVio.BA.ServiceProcess;
using WelmeVio.Commands.Remoting;
using WelmeVio.Daemons;
using WelmeVio.Daemons.Settings;
using WelmeVio.Daemons.StandardLogging;
using WelmeVio.Logging;
using WelmeVio.Globalization;

namespace UpgraderV4
{
	public class Step1: WizardStep
	{
		#region variables

		/// <summary>
		/// Set before the run starts, so the migration runs at most once per page even when it
		/// fails; WizardGotFocus and button1_Click both read it.
		/// </summary>
		private Boolean hasUpgraded;
		#endregion
		private CheckBox checkBox1;

		[TargetedLocalizedSetting("headingLabel", "Text")]
		protected static String	lsHeadingLabelText = "Migrate BackupAssist version 4/5 settings";

		[TargetedLocalizedSetting("migrationSuccessfulLabel", "Text")]
		protected static String	lsMigrationSuccessfulLabelText = "Migration completed successfully";

		[TargetedLocalizedSetting("migrationButton", "Text")]
		protected static String	lsMigrationButtonText = "Begin migration";
		
		[TargetedLocalizedSetting("checkBox1", "Text")]
		protected static String lsCheckBox1Text = "Run BackupAssist version 6 now";

		[TargetedLocalizedSetting("label1", "Text")]
		protected static String lsLabel1Text = "This process will migrate your settings from BackupAssist version 4.x.x or 5.x.x to version 6.\n\nVersion 4/5 of BackupAssist has already been uninstalled but the settings were left in place.  If you wish to return to version 4/5 for any reason, simply uninstall version 6 (remove settings), and reinstall the older version.";
		
		[TargetedLocalizedSetting("label2", "Text")]
		protected static String lsLabel2Text = "Click the 'Begin migration' button above, then click 'Finish' to continue.";
		
		[TargetedLocalizedSetting("StepName")]
		protected static String lsStepName = "Migrate";

		[LocalizedSettingAttribute]
		private static String lsUpgradeV4ToV5 = "Upgrade v4/v5 to v6";

		[LocalizedSettingAttribute]
		private static String lsStopBackupAssistV4Services = "Stop BackupAssist v6 services";

		[LocalizedSettingAttribute]
		private static String lsStartBackupAssistV4Services = "Start BackupAssist v6 services";
		
		[LocalizedSettingAttribute]
		private static String lsRestartBackupAssistV4Services = "Verify BackupAssist v6 services";
		
		[LocalizedSettingAttribute]
		private static String lsCopyFiles = "Migrate v4/v5 data to v6";

		[LocalizedSettingAttribute]
		private static String lsStopMigrationServices = "Stop migration services";

		[LocalizedSettingAttribute]
		private static String lsStartMigrationServices = "Start migration services";

		[LocalizedSettingAttribute]
		private	static String lsUpgradeKeys	= "Upgrade product keys";
		
		#region publics
		#endregion

		#region Controller

		/// <summary>
		/// Builds and runs the migration activities. Each helper catches its own exceptions and
		/// ends its activity as Failed, Warning or Skipped. A failing step therefore never stops
		/// the later ones; the root ends Failed when one failed, else Completed.
		/// </summary>
		public class Step1Controller
		{
			#region variables

			/// <summary>
			/// Created once in the constructor; MakeActivities fills it and DoActivities runs it.
			/// </summary>
			private ActivityCollection root = null;
			/// <summary>
			/// Assigned by StartUpgradeServices and killed by StopUpgradeServices; it stays null if
			/// creating the daemon threw.
			/// </summary>
			private StandardLoggingCommandDaemon loggingDaemon = null;
			private BackupAssistV4Migrator migrator;

			// We use this to set the owner of the activation form that is displayed during migration
			private IWin32Window owner;
			#endregion

			#region constructors and destructors
			static Step1Controller()
			{
				LocalizedSettings.Load(typeof(Step1Controller));
			}
			public Step1Controller(BackupAssistV4Migrator migrator, IWin32Window owner)
			{
				this.root = new ActivityCollection("root", Step1.lsUpgradeV4ToV5);

				this.migrator = migrator;

				this.owner = owner;
			}
			#endregion

			#region publics
			/// <summary>
			/// Adds the seven activities under string ids that DoActivities looks up again by the
			/// same ids, so this must run first; Step1 calls it from WizardInitialize. The ids
			/// increase numerically in run order, from -2 to 3.
			/// </summary>
			public ActivityCollection MakeActivities()
			{
				this.root.AddActivityAtomic("-2", Step1.lsStopBackupAssistV4Services);
				this.root.AddActivityAtomic("-1", Step1.lsStartMigrationServices);
		
				this.root.AddActivityAtomic("0", Step1.lsCopyFiles);
				this.root.AddActivityAtomic("0.5", Step1.lsUpgradeKeys);
				
				this.root.AddActivityAtomic("1", Step1.lsStopMigrationServices);
				
				this.root.AddActivityAtomic("2", Step1.lsStartBackupAssistV4Services);
				this.root.AddActivityAtomic("3", Step1.lsRestartBackupAssistV4Services);

				return this.root;
			}
			/// <summary>
			/// True when no step failed.
			/// </summary>
			public bool DoActivities()
			{
				// Runs synchronously on the caller's thread; the fixed sleeps in the service
				// helpers alone add 25 seconds (5 s after the stop, 10 s after the start, 10 s
				// inside the restart).
				this.root.Start();

				this.ServicesStopV4(this.root["-2"]);
				this.StartUpgradeServices(this.root["-1"]);

				this.CopyFiles(this.root["0"]);
				this.UpgradeKeys(this.root["0.5"]);
				
				this.StopUpgradeServices(this.root["1"]);

				this.ServicesStartV4(this.root["2"]);				
				this.ServicesRestartV4(this.root["3"]);

				// Only Failed counts here: for example, CopyFiles ending Warning and UpgradeKeys
				// ending Skipped still give a Completed root and a true result.
				bool failed = false;
				foreach (Activity step in this.root)
					failed |= step.Status == ActivityStatus.Failed;
				this.root.End(failed ? ActivityStatus.Failed : ActivityStatus.Completed);
				return !failed;
			}
			#endregion

			#region helpers

			/// <summary>
			/// A failure here is logged and marked Failed, but DoActivities still goes on to set up
			/// the proxies and copy the data.
			/// </summary>
			private void ServicesStopV4(Activity activity)
			{
				activity.Start();
				
				try
				{
					BAService.ServiceStop(BAServiceType.BackupAssist, 30);
					// The services may report being stopped before their processes have exited
					System.Threading.Thread.Sleep(5000);
					activity.End(ActivityStatus.Completed);
				}
				catch (Exception exception)
				{
					EventLog.AlternateLog("UpgraderV4", "ServicesStopV4: " + exception.ToString());
					activity.End(ActivityStatus.Failed);
				}
			}

			private void ServicesStartV4(Activity activity)
			{
				activity.Start();
				
				try
				{
					// A fixed 10 s wait follows a successful start, before the restart activity
					// stops the service again.
					BAService.ServiceStart(BAServiceType.BackupAssist, 60);
					
					// Allow the other services to start up in the background
					System.Threading.Thread.Sleep(10000);
					activity.End(ActivityStatus.Completed);
				}
				catch (Exception exception)
				{
					EventLog.AlternateLog("UpgraderV4", "ServicesStartV4: " + exception.ToString());
					activity.End(ActivityStatus.Failed);
				}
			}

			/// <summary>
			/// Simply stops and starts the BackupAssist v6 service after the migration is complete, so its settings are refreshed
			/// </summary>
			/// <param name="activity"></param>
			private void ServicesRestartV4(Activity activity)
			{
				activity.Start();
				
				try
				{
					// Stop, a fixed 10 s wait, then start; if the stop throws, the start is never
					// tried and the whole activity ends Failed.
					BAService.ServiceStop(BAServiceType.BackupAssist, 60);
					System.Threading.Thread.Sleep(10000);
					BAService.ServiceStart(BAServiceType.BackupAssist, 60);

					activity.End(ActivityStatus.Completed);
				}
				catch (Exception exception)
				{
					EventLog.AlternateLog("UpgraderV4", "ServicesRetartV4: " + exception.ToString());
					activity.End(ActivityStatus.Failed);
				}
			}

			private void CopyFiles(Activity activity)
			{
				activity.Start();

				try
				{
					// Perform the copying of the files.
					this.migrator.PerformUpgrade();
					// Each note from the migrator is written as a warning event, and any note at
					// all turns the result to Warning rather than Completed; two notes, for
					// example, still give a single Warning.
					foreach (string note in this.migrator.Notes)
						EventLog.LogEvent(EventLevel.Warning, "UpgraderV4", note);

					activity.End(this.migrator.Notes.Count == 0 ? ActivityStatus.Completed : ActivityStatus.Warning);
				}
				catch (Exception exception)
				{
					EventLog.AlternateLog("UpgraderV4", "CopyFiles: " + exception.ToString());
					activity.End(ActivityStatus.Failed);
				}
			}

			private void UpgradeKeys(Activity activity)
			{
				activity.Start();

				try
				{
					List<string> legacyKeys = new List<string>();

					LicenceControlController lcc = new LicenceControlController();
					
					// Collects the product key of every legacy product the licence controller
					// lists, in the order it gives them.
					foreach (Product product in lcc.LegacyProducts)
					{
						legacyKeys.Add(product.ProductKey);
					}
					
					// If there are no legacy products, release now as there is
					// no need to try to activate anything. 
					
					if (legacyKeys.Count == 0)
					{
						// Skipped does not count as a failure in DoActivities.
						activity.End(ActivityStatus.Skipped);
						return;
					}
					
					// The activation UI is owned by the window given to the controller, which
					// MigrationWizardV4Control passes as itself. A false result ends Warning, not
					// Failed, so an unactivated key does not keep Next disabled.
					ActivationKeyFormController activationForm = new ActivationKeyFormController();

					activationForm.SetKeysToActivate(legacyKeys.ToArray());

					// Attach the controller to the parent window handle
					if (activationForm.AutomaticActivateWithUI(this.owner, true) == true)
					{
						activity.End(ActivityStatus.Completed);
					}
					else
					{
						activity.End(ActivityStatus.Warning);
					}
				}
				catch (Exception exception)
				{
					EventLog.AlternateLog("UpgraderV4", "UpgradeKeys: " + exception.ToString());
					activity.End(ActivityStatus.Failed);
				}
			}

			private void StartUpgradeServices(Activity activity)
			{
				activity.Start();

				try
				{
					// Creates a logging daemon inside this process and points the logging proxy at
					// it, while the settings and flexible daemon proxies are given
					// NoOpCommandInvoker instances.
					this.loggingDaemon = StandardLoggingCommandDaemon.CreateInstance();
					StandardLoggingDaemonProxy.SetInstance(new SpecificDaemonCommandInvoker(this.loggingDaemon));
					SettingsDaemonProxy.SetInstance(new NoOpCommandInvoker(), false);
					FlexibleBADaemonProxy.SetInstance(new NoOpCommandInvoker(), false);
					
					activity.End(ActivityStatus.Completed);
				}
				catch (Exception exception)
				{
					EventLog.AlternateLog("UpgraderV4", "StartUpgradeServices: " + exception.ToString());
					// A failure here ends Warning, not Failed, so on its own it never fails the
					// run.
					activity.End(ActivityStatus.Warning);
				}
			}

			// This method is called after the migration is complete.
			private void StopUpgradeServices(Activity activity)
			{
				// If StartUpgradeServices threw before assigning loggingDaemon, the field is still
				// null, the Kill call throws, and this activity ends Warning.
				activity.Start();

				try
				{
					((BaseWorkerThread)this.loggingDaemon).Kill();
					activity.End(ActivityStatus.Completed);
				}
				catch (Exception exception)
				{
					EventLog.AlternateLog("UpgraderV4", "StopUpgradeServices: " + exception.ToString());
					activity.End(ActivityStatus.Warning);
				}
			}
			#endregion
		}

		#endregion
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		#region variables
		private Step1.Step1Controller controller;
		#endregion
		private System.ComponentModel.IContainer components;
		private ActivityTreeControl activityTreeControl1;
		private Label headingLabel;
		private Label migrationSuccessfulLabel;
		private PictureBox migrationSuccessfulPictureBox;
		private WelmeVio.Windows.Forms.Components.CortexButton migrationButton;

		/// <summary>
		/// The controller arrives already built by MigrationWizardV4Control, holding the shared
		/// migrator and the wizard control as owner.
		/// </summary>
		public Step1(Step1.Step1Controller controller)
		{
			InitializeComponent();

			LocalizedSettings.LocalizeControl(this, typeof(Step1));

			this.hasUpgraded = false;
			this.controller = controller;
		}

		/// <summary>
		/// Builds the activity tree and binds it to the view before any run, so every step is
		/// listed before Begin migration is clicked.
		/// </summary>
		public override void WizardInitialize()
		{
			// Add an activity collection to the Activity-treeControl
			ActivityCollection ac = this.controller.MakeActivities();
			
			// Allow labels to update
			Application.DoEvents();
			
			this.activityTreeControl1.BindToActivity(ac);
		}

		/// <summary>
		/// Leaving the page re-enables Next, undoing the disable made in WizardGotFocus.
		/// </summary>
		public override void WizardLostFocus(WizardAction action)
		{
			this.OnRequestButtonsEnable(new WizardAction[] { WizardAction.Next });

			base.WizardLostFocus(action);
		}

		/// <summary>
		/// Before a run, Next is disabled so the wizard cannot move on without migrating; after
		/// one, the migration button is disabled so the run cannot be started again.
		/// </summary>
		public override void WizardGotFocus(WizardAction action)
		{
			if (this.hasUpgraded)
			{
				this.migrationButton.Enabled = false;
			}
			else
			{
				this.OnRequestButtonsDisable(new WizardAction[] { WizardAction.Next });			
			}
			base.WizardGotFocus(action); // Please notice that this should always be the last statement
		}

		/// <summary>
		/// The base veto is checked first, so BackupAssist.exe is launched only when the move goes
		/// ahead; checkBox1 starts checked in the designer.
		/// </summary>
		public override bool QueryMoveNext()
		{
			if (!base.QueryMoveNext())
			{
				return false;
			}

			if (this.checkBox1.Checked)
			{
				System.Diagnostics.Process.Start(System.IO.Path.Combine(BasicPreferences.GetInstance().InstallationPath, "BackupAssist.exe"));
			}
			
			return true;
		}
		
		private void button1_Click(object sender, EventArgs e)
		{
			if (this.hasUpgraded)
			{
				return;
			}

			// Cancel is re-enabled afterwards only when the migration failed; else Next is.
			this.OnRequestButtonsDisable(new WizardAction[] { WizardAction.Cancel });

			// Set before DoActivities, so a later click, including one after a failed run, returns
			// at the top.
			this.hasUpgraded = true;

			this.UseWaitCursor = true;
			// Lets the wait cursor and the disabled Cancel button show before the long synchronous
			// run blocks the UI thread.
			Application.DoEvents();

			bool succeeded = this.controller.DoActivities();

			this.UseWaitCursor = false;
			// Shown only when no step failed; each step's own outcome is visible in the activity
			// tree. After a failure the migration is not finished: Cancel leaves the wizard.
			if (succeeded)
			{
				this.migrationSuccessfulLabel.Show();
				this.migrationSuccessfulPictureBox.Show();

				this.OnRequestButtonsEnable(new WizardAction[] { WizardAction.Next });
			}
			else
			{
				this.OnRequestButtonsEnable(new WizardAction[] { WizardAction.Cancel });
			}
		}

		#region Windows Form Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout; the LocalizeControl call in the constructor later replaces texts such
		/// as headingLabel and checkBox1 from the targeted ls fields.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(Step1));
			this.activityTreeControl1 = new WelmeVio.BA.Activities.Controls.ActivityTreeControl();
			this.headingLabel = new Label();
			this.migrationSuccessfulLabel = new Label();
			this.migrationSuccessfulPictureBox = new PictureBox();
			this.migrationButton = new WelmeVio.Windows.Forms.Components.CortexButton();
			this.checkBox1 = new CheckBox();
			this.label1 = new Label();
			this.label2 = new Label();
			((ISupportInitialize)(this.migrationSuccessfulPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// activityTreeControl1
			// 
			this.activityTreeControl1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
						| AnchorStyles.Left)
						| AnchorStyles.Right));
			this.activityTreeControl1.AutoScroll = true;
			this.activityTreeControl1.BackColor = System.Drawing.Color.White;
			this.activityTreeControl1.BorderStyle = BorderStyle.FixedSingle;
			this.activityTreeControl1.GroupSubActivities = true;
			this.activityTreeControl1.Location = new System.Drawing.Point(15, 135);
			this.activityTreeControl1.Name = "activityTreeControl1";
			this.activityTreeControl1.Size = new System.Drawing.Size(411, 439);
			this.activityTreeControl1.TabIndex = 2;
			// 
			// headingLabel
			// 
			this.headingLabel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left)
						| AnchorStyles.Right));
			this.headingLabel.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.headingLabel.Location = new System.Drawing.Point(15, 8);
			this.headingLabel.Name = "headingLabel";
			this.headingLabel.Size = new System.Drawing.Size(611, 32);
			this.headingLabel.TabIndex = 10;
			this.headingLabel.Text = "Migrate BackupAssist version 4/5 settings";
			this.headingLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// migrationSuccessfulLabel
			// 
			this.migrationSuccessfulLabel.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.migrationSuccessfulLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.migrationSuccessfulLabel.ForeColor = System.Drawing.Color.ForestGreen;
			this.migrationSuccessfulLabel.Location = new System.Drawing.Point(465, 174);
			this.migrationSuccessfulLabel.Name = "migrationSuccessfulLabel";
			this.migrationSuccessfulLabel.Size = new System.Drawing.Size(163, 37);
			this.migrationSuccessfulLabel.TabIndex = 12;
			this.migrationSuccessfulLabel.Text = "Migration completed successfully";
			this.migrationSuccessfulLabel.Visible = false;
			// 
			// migrationSuccessfulPictureBox
			// 
			this.migrationSuccessfulPictureBox.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.migrationSuccessfulPictureBox.BackgroundImageLayout = ImageLayout.Center;
			this.migrationSuccessfulPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("migrationSuccessfulPictureBox.Image")));
			this.migrationSuccessfulPictureBox.Location = new System.Drawing.Point(441, 170);
			this.migrationSuccessfulPictureBox.Name = "migrationSuccessfulPictureBox";
			this.migrationSuccessfulPictureBox.Size = new System.Drawing.Size(20, 20);
			this.migrationSuccessfulPictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
			this.migrationSuccessfulPictureBox.TabIndex = 13;
			this.migrationSuccessfulPictureBox.TabStop = false;
			this.migrationSuccessfulPictureBox.Visible = false;
			// 
			// migrationButton
			// 
			this.migrationButton.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
            this.migrationButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.migrationButton.DialogResult = DialogResult.None;
			this.migrationButton.FlatStyle = FlatStyle.Standard;
			this.migrationButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.migrationButton.ForeColor = System.Drawing.SystemColors.ControlText;
			this.migrationButton.Location = new System.Drawing.Point(441, 135);
			this.migrationButton.Name = "migrationButton";
			this.migrationButton.Size = new System.Drawing.Size(102, 24);
			this.migrationButton.TabIndex = 14;
			this.migrationButton.Text = "Begin migration";
			this.migrationButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.migrationButton.TextImageRelation = TextImageRelation.ImageBeforeText;
			this.migrationButton.UseVisualStyleBackColor = true;
			this.migrationButton.Click += new System.EventHandler(this.button1_Click);
			// 
			// checkBox1
			// 
			this.checkBox1.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
			this.checkBox1.Checked = true;
			this.checkBox1.CheckState = CheckState.Checked;
			this.checkBox1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.checkBox1.Location = new System.Drawing.Point(440, 534);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(180, 37);
			this.checkBox1.TabIndex = 18;
			this.checkBox1.Text = "Run BackupAssist version 6 now";
			this.checkBox1.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			this.label1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
						| AnchorStyles.Right)));
			this.label1.AutoSize = true;
			this.label1.ForeColor = System.Drawing.Color.DimGray;
			this.label1.Location = new System.Drawing.Point(15, 45);
			this.label1.MaximumSize = new System.Drawing.Size(490, 500);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(485, 65);
			this.label1.TabIndex = 19;
			this.label1.Text = resources.GetString("label1.Text");
			// 
			// label2
			// 
			this.label2.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
						| AnchorStyles.Right)));
			this.label2.AutoSize = true;
			this.label2.ForeColor = System.Drawing.Color.DimGray;
			this.label2.Location = new System.Drawing.Point(15, 589);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(337, 13);
			this.label2.TabIndex = 20;
			this.label2.Text = "Click the \'Begin migration\' button above, then click \'Finish\' to continue";
			// 
			// Step1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.checkBox1);
			this.Controls.Add(this.migrationButton);
			this.Controls.Add(this.migrationSuccessfulPictureBox);
			this.Controls.Add(this.migrationSuccessfulLabel);
			this.Controls.Add(this.headingLabel);
			this.Controls.Add(this.activityTreeControl1);
			this.MaximumSize = new System.Drawing.Size(765, 756);
			this.MinimumSize = new System.Drawing.Size(516, 480);
			this.Name = "Step1";
			this.Size = new System.Drawing.Size(639, 619);
			this.StepName = "Migrate";
			((ISupportInitialize)(this.migrationSuccessfulPictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
