/*
 * Shows the progress of a copy run. When the form is first shown, it binds the activity monitor to
 * the controller's activities and runs controller.DoActivities on a background worker. Completion
 * is marshalled back to the UI thread, where it enables Done, disables Cancel and labels the
 * errors button with the error or warning count when the log has text. Cancel only sets the
 * Cancelled flag on the controller's progress object and disables itself. Stopping the copy is
 * left to whatever code reads that flag.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Windows.Forms;
using WelmeVio.Activities;

using CopyAssist.CopyAssistProgress;
using CopyAssist.Report;
using WelmeVio.Globalization;
using CopyAssist.Properties;
using System.Diagnostics;

#endregion

namespace CopyAssist.CopyAssistProgress
{
    public partial class CopyAssistProgressForm : Form
    {

        [TargetedLocalizedSetting("Text")]
        static string lsText = "Copying...";
        [TargetedLocalizedSetting("buttonErrors","Text")]
        static string lsButtonErrors = "&Errors...";
        /// <summary>
        /// Has no target control, because it is applied in code only when a run ends with warnings
        /// and no errors.
        /// </summary>
        [LocalizedSetting]
        static string lsButtonWarnings = "&Warnings...";
        [TargetedLocalizedSetting("buttonCancel", "Text")]
        static string lsButtonCancel = "Cancel";
        [TargetedLocalizedSetting("buttonClose", "Text")]
        static string lsButtonClose = "&Done";

        /// <summary>
        /// Created by the constructor. It must be replaced through Controller before the form is
        /// shown, because showing the form starts the copy with whatever controller is set.
        /// </summary>
        private CopyAssistProgressFormController controller;
        private IDesign.Threading.BackgroundWorker bgw = new IDesign.Threading.BackgroundWorker();

        #region Constructors
        public CopyAssistProgressForm()
        {
            InitializeComponent();
            LocalizedSettings.LocalizeControl(this, typeof(CopyAssistProgressForm));

            controller = new CopyAssistProgressFormController();

            // The handlers are wired once here, so each form runs its worker once, from OnShown.
            bgw.DoWork += new IDesign.Threading.DoWorkEventHandler(bgw_DoWork);
            bgw.RunWorkerCompleted += new IDesign.Threading.RunWorkerCompletedEventHandler(bgw_RunWorkerCompleted);
        }

        private bool showCopyAssistLogo = true;
        private string productName = CopyAssist.Properties.Resources.AppName;

        public void Initialize(string productName, bool showCopyAssistLogo)
        {
            this.productName = productName;
            this.showCopyAssistLogo = showCopyAssistLogo;

            // Hiding the link also disables it, so the product page cannot be opened when the logo
            // is off.
            linkProduct.Enabled = this.showCopyAssistLogo;
            linkProduct.Visible = this.showCopyAssistLogo;
        }

        public CopyAssistProgressFormController Controller
        {
            get { return controller; }
            set { controller = value; }
        }

        #endregion

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Processes pending messages so the newly shown form can paint before the copy starts.
            Application.DoEvents();

            StartCopy();
        }

        private void StartCopy()
        {
            buttonClose.Enabled = false;
            buttonCancel.Enabled = true;
            buttonErrors.Enabled = false;

            activityMonitor1.BindToActivity(controller.Activities);

            // Returns at once. The copy continues in bgw_DoWork off the UI thread.
            bgw.RunWorkerAsync();
        }

        void bgw_DoWork(object sender, IDesign.Threading.DoWorkEventArgs e)
        {
            // Runs on the worker's thread, so it must not touch controls directly.
            controller.DoActivities();
        }

        private void ShowError(string error)
        {
            MessageBox.Show(error, productName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        void bgw_RunWorkerCompleted(object sender, IDesign.Threading.RunWorkerCompletedEventArgs e)
        {
            OnCopyComplete(sender, e);
        }

        private void OnCopyComplete(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                // Called from the worker side, this re-enters on the UI thread through Invoke with
                // the same sender and args.
                this.Invoke(new EventHandler(this.OnCopyComplete), new object[] { sender, e });
            }
            else
            {
                buttonClose.Enabled = true;
                buttonCancel.Enabled = false;
                buttonErrors.Enabled = true;

                // The errors button appears only when the log has text. Errors take precedence
                // over warnings: two errors give "&Errors...(2)". With text but no errors or
                // warnings, the button keeps its existing text and image.
                if (controller.ReplicatorLog.Length > 0)
                {
                    if (controller.ErrorCount > 0)
                    {
                        buttonErrors.Image = Properties.Resources.Error;
                        buttonErrors.Text = String.Format("{0}({1})", lsButtonErrors, controller.ErrorCount);
                    }
                    else if (controller.WarningCount > 0)
                    {
                        buttonErrors.Image = Properties.Resources.Warning;
                        buttonErrors.Text = String.Format("{0}({1})", lsButtonWarnings, controller.WarningCount);
                    }
                    buttonErrors.Visible = true;
                }
                // The cast is needed because this method takes plain EventArgs so it can be used
                // with Invoke. A worker exception is reported after the buttons are updated.
                IDesign.Threading.RunWorkerCompletedEventArgs workerCompletedEventArgs = e as IDesign.Threading.RunWorkerCompletedEventArgs;
                if (workerCompletedEventArgs != null && workerCompletedEventArgs.Error != null)
                {
                    ShowError(workerCompletedEventArgs.Error.Message);
                }
            }
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void button_cancelCopy_Click(object sender, EventArgs e)
        {
            // Sets the flag only. The copy stops wherever the running code checks it, and
            // disabling the button prevents a second request.
            this.controller.Progress.Cancelled = true;

            this.buttonCancel.Enabled = false;
        }

        private void button_showMessage_Click(object sender, EventArgs e)
        {
            // The report dialog is modal and is disposed when it closes.
            using (var report = new ReportForm())
            {
                report.AddText(this.controller.ReplicatorLog.ToString());
                report.ShowDialog();
            }
        }

        private void linkProduct_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the product URL through the shell. Any failure to start it is ignored.
                Process.Start(Properties.Resources.ProductURL);
            }
            catch { }
        }

    }
}
