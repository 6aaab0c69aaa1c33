/*
 * Runs the exbackup.exe tool found beside the program on the directory named by the first
 * argument, and reports its progress as a server-side activity reached over IPC. Main sets up the
 * remoting and logging proxies, creates and starts the activity, then starts the tool with
 * standard output redirected and decoded in the machine's OEM code page. While the process runs,
 * each output line goes to ExbackupParser, and the parser state is copied into an ExbackupProgress
 * that becomes the activity's detail. After the process exits, buffered lines are drained, the
 * parser is forced to finish, a completion record is written, and the activity ends as failed or
 * succeeded.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using WelmeVio.Activities;
using WelmeVio.BA.BackupJobs;
using WelmeVio.BA.Daemons;
using WelmeVio.BA.Daemons.Core;
using WelmeVio.Commands.Remoting;
using WelmeVio.Daemons;
using WelmeVio.Daemons.StandardLogging;
using WelmeVio.IO;
using WelmeVio.Win32;

namespace WelmeVio.BA.Exmerge.Exbackup.ExbackupRestoreWrapper
{
    class Program
    {
        /// <summary>
        /// Minimum gap between activity detail updates in the read loop; because lastActivityUpdate
        /// starts at DateTime.MinValue, the first pass always publishes.
        /// </summary>
        private static TimeSpan ssActivityUpdateInterval = TimeSpan.FromSeconds(2.0);

        private static void Main(string[] args)
        {
            // With no directory argument, Main returns before any remoting, logging or activity is
            // set up.
            if (args.Length == 0)
                return;

            // The remoting channels and proxies must be configured here, before
            // FlexibleBADaemonProxy.Instance is used to create the activity.
            WelmeVioDaemonRemotingConfiguration.SetupRemotingAsClientWithChannels();
            BADaemonRemotingConfiguration.SetupRemotingAsClientWithChannels();

            StandardLoggingDaemonProxy.SetInstance(new StandardLoggingDaemonCommandInvoker(new IpcConnectionSpecification()));
            StandardLoggingDaemonProxy.UseServer = true;

            FlexibleBADaemonProxy.SetInstance(new BADaemonCommandInvoker(new IpcConnectionSpecification()), false);

            string restoreDir = args[0];
            // For "D:\restore\job7" this gives "job7", which names the activity and is passed as
            // the tool's argument, while "D:\restore" becomes its working directory.
            string restoreDirName = Path.GetFileName(restoreDir);
            var activity = FlexibleBADaemonProxy.Instance.Activities.CreateServerSideActivity(restoreDirName, "restore of " + restoreDirName);
            activity.Start();

            ExbackupParser parser = new ExbackupParser();
            ExbackupProgress pr = new ExbackupProgress(new ExecutionKey("2.1"), "MAILSERVER01", "Quarterly");

            string exbackupRestorePath = ExBackupRestoreExePath;
            bool retryExBackupOnError = false;
            // Set by a failing exit code of the tool or output that cannot be parsed.
            bool restoreFailed = false;
            do
            {
                Process process = new Process();
                process.EnableRaisingEvents = false;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;
                process.StartInfo.FileName = exbackupRestorePath;
                process.StartInfo.WorkingDirectory = Path.GetDirectoryName(restoreDir);
                process.StartInfo.Arguments = restoreDirName;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardOutput = true;

                // int.Parse throws if the OEMCP value is not a number, ending Main before the tool
                // starts and leaving the activity running.
                string oemcp = RegistryKeyEx.GetStringValue(RegistryHive.LocalMachine, "SYSTEM\\CurrentControlSet\\Control\\Nls\\CodePage", "OEMCP");
                int outputEncodingSourceCodePage = int.Parse(oemcp);
                process.StartInfo.StandardOutputEncoding = System.Text.Encoding.GetEncoding(outputEncodingSourceCodePage);

                DateTime processStartTimestamp = DateTimeEx.Now;
                process.Start();

                var standardOutputSr = new SerializingLineBasedStreamReader(process.StandardOutput.CurrentEncoding, new TextReader[] { process.StandardOutput });

                DateTime lastActivityUpdate = DateTime.MinValue;
                bool nextLinePending = false;
                string nextLine = null;
                while (!process.HasExited)
                {
                    process.Refresh();
                    try
                    {
                        // A read error leaves the live loop without marking failure; the drain
                        // after the loop still runs.
                        nextLinePending = ExbackupWrapper.ReadLine(standardOutputSr, ref nextLine);
                    }
                    catch (Exception)
                    {
                        break;
                    }

                    // Stops once the process has exited and no line is waiting; anything still
                    // buffered is read by the drain below.
                    if (!nextLinePending && process.HasExited)
                        break;

                    if (nextLinePending && null != nextLine)
                    {
                        try
                        {
                            parser.Parse(nextLine);
                        }
                        catch (Exception)
                        {
                            // A line the parser rejects marks the restore as failed and stops live
                            // reading.
                            restoreFailed = true;
                            break;
                        }
                        nextLine = null;
                    }
                    else
                        Thread.Sleep(250);

                    if (DateTimeEx.Now - lastActivityUpdate > ssActivityUpdateInterval)
                    {
                        lastActivityUpdate = DateTimeEx.Now;
                        pr.Update(parser);
                        activity.Detail = pr;
                    }
                }
                // Marks the output stream as complete before the remaining buffered lines are
                // read.
                standardOutputSr.SignalCompletion();
                try
                {
                    while (nextLinePending = ExbackupWrapper.ReadLine(standardOutputSr, ref nextLine))
                    {
                        parser.Parse(nextLine);
                        nextLine = null;
                        pr.Update(parser);
                        activity.Detail = pr;
                    }
                    // A last line left in nextLine without the pending flag is parsed as well, so
                    // the final output is not lost.
                    if (!string.IsNullOrEmpty(nextLine))
                    {
                        parser.Parse(nextLine);
                        pr.Update(parser);
                        activity.Detail = pr;
                    }
                }
                catch (Exception)
                {
                    restoreFailed = true;
                }
                try
                {
                    // The finally block publishes the parser's last state even if ForceFinish
                    // throws; that exception then leaves Main without ending the activity.
                    parser.ForceFinish();
                }
                finally
                {
                    pr.Update(parser);
                    activity.Detail = pr;
                }
                // An exit code such as 1 marks the restore as failed even when every output line
                // parsed.
                restoreFailed |= process.ExitCode != 0;
                try
                {
                    // Exceptions from recording the completion are swallowed; they do not change
                    // how the activity ends.
                    new ExbackupCompletion(restoreDir, "exbackupRestore.log", process.ExitCode);
                }
                catch
                {
                }
            } while (retryExBackupOnError);
            // The activity ends as failed when the tool returned a failing exit code or its output
            // could not be parsed.
            activity.End(restoreFailed ? ActivityStatus.Failed : ActivityStatus.Succeeded);
        }

        /// <summary>
        /// Resolves exbackup.exe in the program's base directory, or in its parent when that
        /// directory is named "tests" in any letter case; for example "C:\app\Tests\" resolves to
        /// "C:\app\exbackup.exe".
        /// </summary>
        static string ExBackupRestoreExePath
        {
            get
            {
                DirectoryInfo parentDiForExbackup = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                // for tests
                if (parentDiForExbackup.Name.ToLower() == "tests")
                    parentDiForExbackup = parentDiForExbackup.Parent;
                return Path.Combine(parentDiForExbackup.FullName, "exbackup.exe");
            }
        }

        /// <summary>
        /// Builds one line per mailbox in progress, holding a timestamp, the mailbox name and its
        /// processed and successful item counts, then writes the whole text in a single call; an
        /// empty list writes nothing.
        /// </summary>
        static void recordProgress(StreamWriter sw, ExbackupProgress pr)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var m in pr.MailboxesInProgress)
            {
                sb.Append(DateTimeEx.Now.ToString());
                sb.Append("    : Mailbox : ");
                sb.Append(m.MailboxName);
                sb.Append(". Processed : ");
                sb.Append(m.ItemsProcessedCount);
                sb.Append(". Successful : ");
                sb.Append(m.ItemsSuccessfulCount);
                sb.AppendLine();
            }
            sw.Write(sb.ToString());
        }
    }
}
