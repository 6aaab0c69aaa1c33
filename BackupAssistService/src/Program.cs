/*
 * Process entry point for the service: it initializes COM security, then hands control to the
 * inherited Main of ExceptionCatchingProgram. It supplies no main form, starts the service in
 * PostInitialize and cleans up remoting channels in PostFinalize.
 */
using System.ServiceProcess;

namespace BackupAssistService
{
    using WelmeVio.VSSInterop;
    using WelmeVio.Runtime.Remoting;
    using WelmeVio;

    public class Program : ExceptionCatchingProgram
    {
        static void Main(string[] args)
        {
            ComSecurity.InitializeSecurity();
            new Program().Main();
        }

        protected override System.Windows.Forms.Form CreateMainForm()
        {
            return null;    // we don't have a main form to display
        }

        protected override void PreInitialize()
        {
        }

        protected override void PostInitialize()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] 
			{ 
				new BackupAssistService() 
			};
            // ServiceBase.Run blocks until the service stops, so PostInitialize does not return
            // while the service is running.
            ServiceBase.Run(ServicesToRun);
        }

        protected override void PostFinalize()
        {
            RemotingConfigurationEx.CleanupChannels();
        }
    }
}
