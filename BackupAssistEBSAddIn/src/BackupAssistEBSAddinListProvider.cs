using System;
using System.Collections.Generic;
using Microsoft.EssentialBusinessServer.Console.ObjectModel;
using System.Drawing;
using WelmeVio.BA.EBS;
using System.Threading;

namespace BackupAssistEBSAddIn
{
    public class BackupAssistEBSAddinListProvider : PollingListProvider<EBSBackupJob>
    {
        public BackupAssistEBSAddinListProvider(BackupAssistEBSAddinPage page, ListColumnCollection<EBSBackupJob> columns)
            : base(TimeSpan.FromSeconds(10.0), columns)
        {
            this.page = page;
        }

        /// <summary>
        /// Gets the business objects that you want to display, which are a collection of EBSBackupJob objects.
        /// </summary>
        protected override ICollection<EBSBackupJob> GetData()
        {
            List<EBSBackupJob> collectedJobs = new List<EBSBackupJob>();
            List<EBSServerInstance> instances = new List<EBSServerInstance>();
            // The management server is listed first, but it is skipped like any other instance
            // when it is not enabled.
            instances.Add(EBSServerInstance.ManagementInstance);
            instances.AddRange(BackupAssistEBSAddInServer.Instance.RegisteredInstances);

            List<Thread> instanceThreads = new List<Thread>();

            foreach (EBSServerInstance instance in instances)
            {
                if (instance.IsEnabled)
                {
                    // Each thread gets its own grabber, but every grabber shares the one result
                    // list.
                    SynchronizedJobGrabber sg = new SynchronizedJobGrabber(collectedJobs);
                    Thread t = new Thread(sg.Grab);
                    t.Start(instance);
                    instanceThreads.Add(t);
                }
            }
            // give instance threads headstart so we don't keep going around loop without sleep while this is zero due to not start up
            Thread.Sleep(10);

            // Blocks until every started thread has ended, so a poll never returns a list that is
            // still being filled. With no enabled instance the thread list is empty, TrueForAll
            // returns true, and an empty collection comes back at once.
            while (instanceThreads.TrueForAll(thread => !thread.IsAlive) == false)
            {// wait for threads to be finished until polling / returning results to avoid partial results problem
                Thread.Sleep(10);
            }

            return collectedJobs;
        }

        /// <summary>
        /// Returns the icon to display for a given job based on the BackupAssist BackupEngine icon preloaded in the instance DiscoverInformationResult object
        /// </summary>
        /// <param name="businessObj">EBSBackupJob to get icon for</param>
        /// <returns>Icon</returns>
        protected override Icon GetObjectIcon(EBSBackupJob businessObj)
        {
            // Falls back to the base icon when the job's engine icon cannot be used.
            return IconEx.GetNewIconOrDefault(businessObj.EngineIcon, base.GetObjectIcon(businessObj));
        }

        /// <summary>
        /// Returns the job's full display name.
        /// </summary>
        /// <param name="job">The EBSBackupJob to get the display name for</param>
        protected override string GetObjectDisplayName(EBSBackupJob job)
        {
            return job.FullDisplayName;
        }

        /// <summary>
        /// Gets a unique machine object ID for the current machine, used by EBS to identify machine types of the same name (in case two servers have a job named "HyperV")
        /// </summary>
        /// <param name="job">The backup job object</param>
        /// <returns>string unique object id comprising of {local machine name}.{job.Key}</returns>
        protected override string GetObjectId(EBSBackupJob job)
        {
            // The computer name keeps equal job keys on different servers distinct, so
            // "SRV1.HyperV" and "SRV2.HyperV" stay separate entries.
            return job.ComputerName + "." + job.Key;
        }

        /// <summary>
        /// Thread safe addition of retrived jobs to a given list for secondary BackupAssist Server threads that enumerate registered server list
        /// </summary>
        public class SynchronizedJobGrabber
        {
            private List<EBSBackupJob> list ;

            public SynchronizedJobGrabber(List<EBSBackupJob> list)
            {
                this.list = list;
            }

            public void Grab(object instanceObject)
            {
                // The instance arrives as object because Thread.Start passes a single untyped
                // argument.
                EBSServerInstance instance = instanceObject as EBSServerInstance;
                List<EBSBackupJob> jobs = instance.FetchJobs();
                // Several grabber threads add to the same list at once, so each batch is added
                // under a lock on that list. The order of servers in the result follows which
                // thread finishes first.
                lock (list)
                {
                    list.AddRange(jobs);
                }
            }
        }
        private BackupAssistEBSAddinPage page;

    }
}
