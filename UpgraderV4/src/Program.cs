/*
 * Starts the upgrader through the ExceptionCatchingProgram base class. It supplies the migration
 * wizard form as the main form, and adds a detailed exception dialog after the base's own
 * exception handling.
 */
using System;
using System.Windows.Forms;

using WelmeVio;


using WelmeVio.BackupAssist.Diagnostics.UI;

namespace UpgraderV4
{
    class Program: ExceptionCatchingProgram
    {
        [STAThread]
        static void Main(string[] args)
        {
            Program program = new Program();
            program.Main();
        }

        protected override Form CreateMainForm()
        {
            MigrationWizardV4Form migrationForm = new MigrationWizardV4Form();

            return migrationForm;
        }

        protected override void HandleException(ExceptionCatchMethod method, String exceptionTypeDescription, Object exceptionObject)
        {
        	// base method should still be called.
        	base.HandleException(method, exceptionTypeDescription, exceptionObject);
        	
        	// Capture more detailed debug information for enhanced ability to report on exceptions.
        	Exception exception = exceptionObject as Exception;
        	
        	// Objects that are not Exceptions get only the base handling, with no popup.
        	if (exception == null)
        	{
        		return;
        	}
        	
        	// The popup is shown modally and disposed once the user closes it.
        	using (ExceptionPopup exceptionForm = new ExceptionPopup(exception))
        	{
        		exceptionForm.ShowDialog();
        	}
        }
    }
}
