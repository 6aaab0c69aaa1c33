/*
 * Runs a worker object as a Windows service: the constructor sets the working directory, OnStart
 * creates the worker through a factory that receives this service, OnStop kills it, and Dispose
 * releases it. The worker can ask the host to stop through the explicit Stop member, which
 * forwards to ServiceBase.Stop.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.ServiceProcess;

namespace BackupAssistService
{
    using WelmeVio.BackupAssist.Services;

    public class BackupAssistService : ServiceBase, WelmeVio.IStoppableService
    {
        private WelmeVio.BackupAssist.Services.BackupAssistService serviceThread;
        private IContainer components;

        public BackupAssistService()
        {
            // The service manager does not start services in their own folder, so without this any
            // relative paths used later would resolve against the wrong directory.
            Directory.SetCurrentDirectory(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath));
            InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            try
            {
                serviceThread = WelmeVio.BackupAssist.Services.BackupAssistService.CreateInstance(this);
            }
            catch (Exception ex)
            {
                // A startup failure is written to a text file beside the executable rather than
                // thrown. Each failure overwrites the file, and serviceThread stays null, so
                // OnStop and Dispose skip it.
                using (StreamWriter w = new StreamWriter(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BackupAssistService_Service.txt")))
                {
                    w.WriteLine(ex.ToString());
                }
            }
        }

        protected override void OnStop()
        {
            if (serviceThread != null)
                serviceThread.Kill();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (serviceThread != null)
                    serviceThread.Dispose();

                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }

        #region IStoppableService Members

        void WelmeVio.IStoppableService.Stop()
        {
            this.Stop();
        }

        #endregion
    }
}
