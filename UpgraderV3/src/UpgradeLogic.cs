using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;

using WelmeVio;
using WelmeVio.Activities;
using WelmeVio.BA.ServiceProcess;
using WelmeVio.Daemons.Settings;
using WelmeVio.Globalization;
using WelmeVio.Logging;

namespace UpgraderV3
{
    /// <summary>
    /// Carries what version 3 left in the folder v3 of the data root over to version 6, with the
    /// service stopped meanwhile: its settings (Settings\*.settings, in the settings store's form)
    /// and its jobs (Jobs\*.job, lines Name=Value). The lists of the report note, as HTML, what
    /// was carried over and what was not.
    /// </summary>
    public class UpgradeLogic
    {
        [LocalizedSetting]
        private static string lsUpgradeV3ToV6 = "Upgrade v3 to v6";
        [LocalizedSetting]
        private static string lsStopServices = "Stop BackupAssist v6 services";
        [LocalizedSetting]
        private static string lsMigrateSettings = "Migrate v3 settings";
        [LocalizedSetting]
        private static string lsMigrateJobs = "Migrate v3 backup jobs";
        [LocalizedSetting]
        private static string lsStartServices = "Start BackupAssist v6 services";

        public static readonly UpgradeLogic Instance = new UpgradeLogic();

        // The lines of a job that version 6 reads.
        private static readonly string[] jobKeys = { "Name", "Source", "Destination", "NetOnlyIDUserName", "NetOnlyIDPassword", "NetOnlyIDDomain" };

        public StringCollection ImportantNotices = new StringCollection();
        public StringCollection NoLongerSupported = new StringCollection();
        public StringCollection ManualMigrationRequired = new StringCollection();
        public StringCollection BenefitList = new StringCollection();

        private ActivityCollection root;

        static UpgradeLogic()
        {
            LocalizedSettings.Load(typeof(UpgradeLogic));
        }

        public ActivityCollection MakeActivities()
        {
            root = new ActivityCollection("root", lsUpgradeV3ToV6);
            root.AddActivityAtomic("stop", lsStopServices);
            root.AddActivityAtomic("settings", lsMigrateSettings);
            root.AddActivityAtomic("jobs", lsMigrateJobs);
            root.AddActivityAtomic("start", lsStartServices);
            return root;
        }

        /// <summary>
        /// Runs the activities made by MakeActivities. A failing one is noted and ends Failed; the
        /// later ones still run.
        /// </summary>
        public void DoActivities()
        {
            root.Start();
            if (!Directory.Exists(V3Folder))
                ImportantNotices.Add(Html("No version 3 settings were found in " + V3Folder + "."));
            Do(root["stop"], delegate { BAService.ServiceStop(BAServiceType.BackupAssist, 30); });
            Do(root["settings"], MigrateSettings);
            Do(root["jobs"], MigrateJobs);
            Do(root["start"], delegate { BAService.ServiceStart(BAServiceType.BackupAssist, 60); });
            root.End(ActivityStatus.Completed);
        }

        private void Do(Activity activity, Action action)
        {
            activity.Start();
            try
            {
                action();
                activity.End(ActivityStatus.Completed);
            }
            catch (Exception exception)
            {
                EventLog.AlternateLog("UpgraderV3", activity.Description + ": " + exception.ToString());
                ImportantNotices.Add(Html(activity.Description + " failed: " + exception.Message));
                activity.End(ActivityStatus.Failed);
            }
        }

        /// <summary>
        /// Settings that cannot be read are left for the user to set again.
        /// </summary>
        private void MigrateSettings()
        {
            foreach (string file in V3Files("Settings", "*.settings"))
            {
                string key = Path.GetFileNameWithoutExtension(file);
                try
                {
                    SettingsCommandDaemon.ReadFile(file);
                }
                catch (Exception)
                {
                    ManualMigrationRequired.Add(Html("The settings " + key + " could not be read: set them again in version 6."));
                    continue;
                }
                File.Copy(file, Path.Combine(ProductData.Folder("Settings"), Path.GetFileName(file)), true);
                BenefitList.Add(Html("The settings " + key + " were carried over."));
            }
        }

        /// <summary>
        /// A job keeps the lines version 6 reads; the others are noted as no longer supported. A
        /// job whose file version 6 already has is left alone.
        /// </summary>
        private void MigrateJobs()
        {
            foreach (string file in V3Files("Jobs", "*.job"))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                List<string> kept = new List<string>(), dropped = new List<string>();
                foreach (string line in File.ReadAllLines(file))
                {
                    int equals = line.IndexOf('=');
                    if (equals < 0)
                        continue;
                    string key = line.Substring(0, equals).Trim();
                    if (key == "Name")
                        name = line.Substring(equals + 1).Trim();
                    (Array.IndexOf(jobKeys, key) >= 0 ? kept : dropped).Add(line.Trim());
                }
                string target = Path.Combine(ProductData.Folder("Jobs"), Path.GetFileName(file));
                if (File.Exists(target))
                {
                    ManualMigrationRequired.Add(Html("The job " + name + " was not carried over: version 6 already has a job " + Path.GetFileName(file) + "."));
                    continue;
                }
                File.WriteAllLines(target, kept.ToArray());
                BenefitList.Add(Html("The job " + name + " was carried over."));
                foreach (string line in dropped)
                    NoLongerSupported.Add(Html("The job " + name + ": " + line));
            }
        }

        private static string V3Folder
        {
            get { return Path.Combine(ProductData.Root, "v3"); }
        }

        private static string[] V3Files(string folder, string pattern)
        {
            string path = Path.Combine(V3Folder, folder);
            return Directory.Exists(path) ? Directory.GetFiles(path, pattern) : new string[0];
        }

        private static string Html(string text)
        {
            return WebUtility.HtmlEncode(text);
        }
    }
}
