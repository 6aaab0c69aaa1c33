using System;
using System.Windows.Forms;

using WelmeVio;

namespace UpgraderV3
{
    class Program : ExceptionCatchingProgram
    {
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
    }
}
