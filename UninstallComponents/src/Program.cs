/*
 * Runs the component-uninstall steps in one pass, or in check mode only reports the licensing
 * state through the process exit code. CreateMainForm drives the work: it removes the SBS backup
 * or console integrations, then deactivates license keys, then removes the driver, and returns no
 * form. PostInitialize starts in-process logging and settings daemons and points the proxies at
 * them so settings and logging work without a server; PostFinalize kills them. If automatic key
 * deactivation fails, a support request is sent by email or as a mailto link, and the keys are
 * shown to the user as a last resort.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Net.Sockets;
using System.Web;
using System.Windows.Forms;
using System.Runtime.CompilerServices;


using WelmeVio;
using WelmeVio.Settings;
using WelmeVio.Daemons;
using WelmeVio.Daemons.Settings;
using WelmeVio.Daemons.StandardLogging;
using WelmeVio.Runtime.Remoting;
using WelmeVio.Logging;
using WelmeVio.BA.Licensing;
using WelmeVio.BA.Daemons.Core;
using WelmeVio.Licensing;
using WelmeVio.Web.Mail;
using WelmeVio.Commands.Remoting;
using WelmeVio.SupportedApplications.SBS2008;
using WelmeVio.BA.Notifications;

using MountToolLib.Providers.Mountable.VHDMountable;

namespace UninstallComponents
{
    class Program : ExceptionCatchingProgram
    {
        /// <summary>
        /// Set in PostInitialize and killed in PostFinalize, so they are static fields shared
        /// between the two.
        /// </summary>
        private static StandardLoggingCommandDaemon loggingDaemon;
        private static SettingsCommandDaemon settingsDaemon;
        private bool isCheckOnly;

        [STAThread]
        static void Main(String[] args)
        {
            new Program(args).Main();
        }

        /// <summary>
        /// Any first argument whose first character is c or C selects check mode, for example
        /// "check" or "C"; with no arguments the full uninstall runs.
        /// </summary>
        public Program(string[] args) { this.isCheckOnly = args.Length > 0 && args[0].ToLower()[0] == 'c'; }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SBS2008Uninstall()
        {
            // Uninstall reports failure through its return value rather than by throwing, so a
            // failure is logged here and does not stop the remaining steps; anything it does throw
            // reaches the catch in CreateMainForm.
            Exception sbsUninstallException = null;
            SBS08ConsoleIntegration sbsConsole = new SBS08ConsoleIntegration();
            if (!sbsConsole.Uninstall(out sbsUninstallException))
            {
                WelmeVio.Logging.EventLog.AlternateLog("UninstallComponents", "SBS08 uninstall failed: " + (sbsUninstallException == null ? "<no_details>" : sbsUninstallException.ToString()));
            }
        }
      
        protected override Form CreateMainForm()
        {
            /* the exit code indicates the licensing status at the moment of uninstall:
             * bit 0 is set while the trial has not expired
             * bit 1 is set when the primary product is available and not in trial
             */
            if (isCheckOnly)
            {
                // Worked example of the exit code: if the trial has not expired and the primary
                // product is available and not in trial, the result is 1 + 2 = 3; if the trial has
                // expired and there is no primary product, it is 0.
                int result = 0;
                if (!WelmeVio.BA.Licensing.BAProductManager.GetInstance().IsTrialExpired)
                    result += 1;

                var product = ProductManager.GetInstance().PrimaryProduct;
                if (product != null && product.IsAvailable && !product.IsInTrial)
                    result += 2;

                Environment.ExitCode = result;
                return null;
            }
            
            // The SBS integration removal is wrapped so that a failure here is only logged and
            // license deactivation and driver removal still run.
            try
            {
                if (WelmeVio.SupportedApplications.SBS2003.SBS2003.IsSBS2003)
                {
                    WelmeVio.SupportedApplications.SBS2003.SBSBackup sbsBackup = new WelmeVio.SupportedApplications.SBS2003.SBSBackup();
                    sbsBackup.Uninstall();
                }

                if (SBS08ConsoleIntegration.IsSBS2008 || SBS08ConsoleIntegration.IsSBS2011)
                    SBS2008Uninstall();
            }
            catch (Exception exception)
            {
                WelmeVio.Logging.EventLog.AlternateLog("UninstallComponents", "SBS uninstall failed: " + exception.ToString());
            }

            // Both steps run after the SBS integrations are removed; each handles its own
            // failures.
            DeactivateLicence();
            UninstallNesicDriver();

            return null;
        }

        static bool IsNewerThanWindows2000()
        {
            bool newerThanWin2000 = false;
            OperatingSystem osInfo = System.Environment.OSVersion;
            if (osInfo.Platform == PlatformID.Win32NT)
            {
                // && binds tighter than ||, so this reads (5.x with minor >= 1) or major above 5:
                // version 5.0 gives false, 5.1 and 6.0 give true.
                if (osInfo.Version.Major == 5 && osInfo.Version.Minor >= 1 || osInfo.Version.Major > 5)
                    newerThanWin2000 = true;
            }
            return newerThanWin2000;
        }

        protected void UninstallNesicDriver()
        {
            try
            {
                // The driver is only removed on NT-family systems newer than version 5.0, and any
                // exception is logged instead of propagating.
                if (IsNewerThanWindows2000())
                    NesicWrapper.UninstallDriver();
            }
            catch (Exception exception)
            {
                WelmeVio.Logging.EventLog.AlternateLog("UninstallComponents", "UninstallNesicDriver failed: " + exception.ToString());
            }
        }

        protected void DeactivateLicence()
        {
            // Keys are only deactivated when the license allows installation; otherwise this
            // method does nothing.
            if (!BALicenseManager.GetInstance().HasCapability(BACapabilities.CanInstall))
                return;
            DeactivateKeys();
        }

        /// <summary>
        /// Gives the activated keys back to the activation server, or asks support to.
        /// </summary>
        protected void DeactivateKeys()
        {
            // First pass: collect every non-empty product key that has an activation record,
            // because only activated keys need to be given back.
            List<String> keys = new List<String>();
            foreach (Product product in ProductManager.GetInstance().Products)
            {
                String key = product.ProductKey;
                if (!String.IsNullOrEmpty(key))
                {
                    if (ActivationManager.GetInstance()[key] != null)
                        keys.Add(key);
                }
            }

            String[] keysToDeactivate = keys.ToArray();
            if (keysToDeactivate.Length > 0)
            {
                bool deactivateSucceeded = false;

                try
                {
                    DeactivationProcess deactivationProcess = new DeactivationProcess();
                    // Second pass: each collected key is matched to its product
                    // case-insensitively, and the product is queued together with its activation
                    // record.
                    foreach (String key in keysToDeactivate)
                    {
                        foreach (Product product in ProductManager.GetInstance().Products)
                        {
                            if (product.ProductKey.ToLower() == key.ToLower())
                                deactivationProcess.AddProduct(product, ActivationManager.GetInstance()[key]);
                        }
                    }

                    deactivateSucceeded = deactivationProcess.Deactivate();

                    if (!deactivateSucceeded)
                    {
                        // fail silently, and try with MailTo: in a process
                        WelmeVio.Logging.EventLog.AlternateLog("UninstallComponents",
                            "Auto deactivate failed for no reason");
                    }
                }
                catch (Exception ex)
                {
                    // fail silently, and try with MailTo: in a process
                    WelmeVio.Logging.EventLog.AlternateLog("UninstallComponents",
                        "Auto deactivate failed: " + ex.ToString());
                }

                // Reached both when Deactivate returns false and when it throws, because the flag
                // is only set from its return value.
                if (!deactivateSucceeded)
                {
                    String supportEmailAddress = "support@vendor-support.example";
                    String subjectFormat = "PrineRex License Deactivate Request (uninstalled from {0})";
                    String bodyFormat = "\n";
                    String body = "Hello PrineRex Support Team,\n\nWhile uninstalling PrineRex, these licenses didn't deactivate:\n{0}\n\nCan you please help?\n\nThanks and regards,\n\n{1}";
                    String sendAsEmailAndCopyToUserFormat = "mailto:{0}?cc={1}&subject={2}&body={3}";
                    String sendAsEmailFormat = "mailto:{0}?subject={1}&body={2}";

                    // These defaults stay in place when no mail server is configured, leaving a
                    // placeholder name in the body and no CC address.
                    String name = "<your name here>", from = "";
                    String hostname = System.Environment.MachineName;

                    MailServer mailServer = MailServer.CreateInstanceUsingSavedSettings();
                    if (mailServer.Enabled)
                    {
                        name = mailServer.FromAddress.Name;
                        from =  mailServer.FromAddress.EmailAddress;
                    }

                    // For keys A and B this gives "\nA\nB", so every key sits on its own line in
                    // the body.
                    String keysString = bodyFormat + String.Join(bodyFormat, keysToDeactivate);
                    String subject = String.Format(subjectFormat, hostname);
                    String mailToBody = String.Format(body, keysString, name);

                    try
                    {
                        bool useMailTo = true;
                        // With a configured mail server the user edits the message in the dialog
                        // first; closing it with Cancel leaves useMailTo false, so nothing is
                        // sent.
                        if (mailServer.Enabled)
                        {
                            useMailTo = false;
                            DeactivateSupportForm deactivateSupportForm = new DeactivateSupportForm(subject, mailToBody);
                            if (deactivateSupportForm.ShowDialog() != DialogResult.Cancel)
                            {
                                // The edited subject and body are read back before the action is
                                // checked, so both Send and MailTo use the user's changes.
                                subject = deactivateSupportForm.MessageSubject;
                                mailToBody = deactivateSupportForm.MessageBody;

                                if (deactivateSupportForm.ActionRequired == DeactivateSupportAction.SendEmail)
                                {
                                    MailRecipients recipients = new MailRecipients();
                                    recipients.AddTo(new MailAddress(supportEmailAddress));
                                    // The sender is copied on the request when the saved settings
                                    // provide an address.
                                    if (!String.IsNullOrEmpty(from))
                                        recipients.AddCC(new MailAddress(from));

                                    MailContent content = new MailContent();
                                    content.Subject = subject;
                                    content.PlainTextBody = mailToBody;

                                    NotificationService.GetInstance().SendEmail(recipients, content);
                                }
                                else if (deactivateSupportForm.ActionRequired == DeactivateSupportAction.MailTo)
                                    useMailTo = true;
                            }
                        }

                        // Used when no mail server is configured, or when the user picked MailTo
                        // in the dialog.
                        if (useMailTo)
                        {
                            String mailTo;
                            if (String.IsNullOrEmpty(from))
                            {
                                // UrlEncode writes spaces as "+", which a mailto handler would
                                // keep literally, so they are turned back into spaces; a real "+"
                                // is already encoded as %2B and is not affected. For example
                                // "Request (x)" becomes "Request %28x%29".
                                mailTo = String.Format(sendAsEmailFormat,
                                    supportEmailAddress,
                                    HttpUtility.UrlEncode(subject).Replace("+", " "),
                                    HttpUtility.UrlEncode(mailToBody).Replace("+", " "));
                            }
                            else
                            {
                                mailTo = String.Format(sendAsEmailAndCopyToUserFormat,
                                    supportEmailAddress, from,
                                    HttpUtility.UrlEncode(subject).Replace("+", " "),
                                    HttpUtility.UrlEncode(mailToBody).Replace("+", " "));
                            }
                            // Starts whatever handler is registered for the mailto link; a failure
                            // here falls through to the catch below.
                            System.Diagnostics.Process.Start(mailTo);
                        }

                    }
                    catch
                    {
                        // Last resort when sending or opening the mail fails: the keys are shown
                        // in a message box, and the clipboard note is added only if the copy
                        // succeeded.
                        String clipboardText = "";
                        try
                        {
                            Clipboard.SetText(String.Join(Environment.NewLine, keysToDeactivate));
                            clipboardText = ", which have also been copied to the windows clipboard";
                        }
                        catch { }

                        MessageBox.Show("PrineRex was unable to automatically deactivate your licenses, and it also failed to prepare an email to send to support. Please contact support@vendor-support.example so they can deactivate your license keys" + clipboardText + ": " + String.Join(", ", keysToDeactivate), "Deactivate License Assistance"); // hardcoded but should never happen
                    }
                }
            }
        }

        protected override void PostInitialize()
        {
            loggingDaemon = StandardLoggingCommandDaemon.CreateInstance();
            settingsDaemon = SettingsCommandDaemon.CreateInstance();

            // Logging and settings requests go to the daemons created above within this process,
            // while the BA daemon proxy gets an invoker that does nothing.
            StandardLoggingDaemonProxy.SetInstance(new SpecificDaemonCommandInvoker(loggingDaemon));
            SettingsDaemonProxy.SetInstance(new SpecificDaemonCommandInvoker(settingsDaemon), false);
            FlexibleBADaemonProxy.SetInstance(new NoOpCommandInvoker(), false);

            SettingsBase.UseServer = true;
            StandardEventLogEngine.UseServer = true;
        }

        protected override void PostFinalize()
        {
            int threadCount = RemotingConfigurationEx.ServerChannelThreadCount;

            // Each daemon is killed in its own try so a failure, or a daemon never created, does
            // not skip the other or the channel cleanup.
            try { loggingDaemon.Kill(); }
            catch { }

            try { settingsDaemon.Kill(); }
            catch { }

            RemotingConfigurationEx.CleanupChannels();
        }
        
        /// <overrides>ExceptionCatchingProgram</overrides>
        protected override void HandleException(ExceptionCatchMethod method,
            String exceptionTypeDescription, Object exceptionObject)
        {
            // Base handling runs first; the popup is shown only for thrown objects that are
            // Exception instances, and the using block disposes it once its modal dialog closes.
            base.HandleException(method, exceptionTypeDescription, exceptionObject);

            Exception exception = exceptionObject as Exception;
            if (exception == null) return;

            using (WelmeVio.PrineRex.Diagnostics.UI.ExceptionPopup popup =
                new WelmeVio.PrineRex.Diagnostics.UI.ExceptionPopup(exception))
            {
                popup.ShowDialog();
            }
        }
    }
}
