/*
 * Runs the version 3 migration wizard under ExceptionCatchingProgram, supplying the wizard form
 * and a failure handler that adds a popup.
 */
using System;
using System.Windows.Forms;

using WelmeVio;
using WelmeVio.BackupAssist.Diagnostics.UI;

namespace UpgraderV3
{
    class Program : ExceptionCatchingProgram
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Program program = new Program();
            program.Main();
        }

        protected override Form CreateMainForm()
        {
            return new MigrationWizardForm();
        }

        /// <summary>
        /// Shows the failure as well, as the other wizards do.
        /// </summary>
        protected override void HandleException(ExceptionCatchMethod method, String exceptionTypeDescription, Object exceptionObject)
        {
            base.HandleException(method, exceptionTypeDescription, exceptionObject);
            Exception exception = exceptionObject as Exception;
            // Thrown objects that are not Exceptions get only the base handling.
            if (exception == null)
                return;
            // The modal popup blocks until dismissed, then is disposed.
            using (ExceptionPopup popup = new ExceptionPopup(exception))
                popup.ShowDialog();
        }
    }
}
