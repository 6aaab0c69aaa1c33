/*
 * Runs Windows diskpart to check, bring online, wipe and initialise disks by number, and to ask
 * whether GPT conversion is offered. Each operation writes a short diskpart script to a fresh
 * temporary file, starts diskpart with "/s" on that file, reads its standard output, and deletes
 * the file afterwards. IsDiskOnline drives its own process and waits up to 15 seconds. The other
 * operations go through DiskPartExecute, which polls for exit under a caller-given timeout and
 * turns a timeout or a nonzero exit code into an exception. MSAPIException carries an error code
 * and description alongside its formatted message.
 */
using System;
using System.Text;
using System.Management;
using System.Security;

using System.Threading;
using WelmeVio.Logging;
using WelmeVio.Globalization;

using WelmeVio.IO;

using WelmeVio.Settings;

namespace MountToolLib.Providers.Mountable.VHDMountable
{
    [Serializable]
    public class DiskPart
    {
        /// <summary>
        /// Message for the exception DiskPartExecute throws when diskpart has not exited within its
        /// timeout; lsError below prefixes the exit code and captured output in the other
        /// exception.
        /// </summary>
        [LocalizedSetting]
        private static string lsTimeOut = "Operation timed out whilst initializing the device";
        [LocalizedSetting]
        private static string lsError = "DiskPart returned";

        public static bool IsDiskOnline(int diskIndex)
        {
            // GetTempFileName creates an empty file with a unique name, so concurrent calls never
            // share a script file.
            string diskpartScript = System.IO.Path.GetTempFileName();
            // Write the DiskPart options to the temporary file.
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(diskpartScript, false))
            {
                // "detail disk" on the selected disk prints a line holding both "Status" and
                // "Online" when the disk is online, which the loop below searches for.
                sw.WriteLine("select disk {0}", diskIndex);
                sw.WriteLine("detail disk");
                sw.WriteLine("exit");
            }

            // Create a process with redirected IO
            System.Diagnostics.ProcessStartInfo _processInfo = new System.Diagnostics.ProcessStartInfo(@"diskpart", "/s \"" + diskpartScript + "\"");
            _processInfo.CreateNoWindow = true;
            _processInfo.UseShellExecute = false;
            _processInfo.RedirectStandardOutput = true;
            System.Diagnostics.Process _process = System.Diagnostics.Process.Start(_processInfo);
            try
            {
                // The wait is capped at 15000 ms; a diskpart that has not finished by then reports
                // the disk as not online.
                if (!_process.WaitForExit(15000)) // Give the DiskPart executable 15 seconds to finish executing
                {
                    return false;
                }

                // Read the process output
                System.IO.StreamReader _outputReader = _process.StandardOutput;
                string _outputLine;
                // Lines are read until one contains both words; reaching the end of the output
                // without such a line means the disk is not reported online.
                do
                {
                    _outputLine = _outputReader.ReadLine();
                    if (_outputLine == null)
                    {
                        return false;
                    }
                } while (!(_outputLine.Contains("Status") && _outputLine.Contains("Online")));

                return true;
            }
            finally
            {
                // The process and the script are released however the answer was found.
                _process.Dispose();
                System.IO.File.Delete(diskpartScript);
            }
        }

        /// <summary>
        /// Every failure is swallowed, whether a timeout, a nonzero exit or a script write error,
        /// so callers get no signal and must check with IsDiskOnline if they need to know.
        /// </summary>
        public static void MakeDiskOnline(int diskIndex)
        {
            try
            {
                StringBuilder script = new StringBuilder();
                script.AppendFormat("SELECT DISK {0}", diskIndex);
                script.AppendLine();
                script.AppendLine("ONLINE DISK");
                script.AppendLine("EXIT");

                DiskPartExecute(script.ToString(), 15);
            }
            catch
            { }
        }

        /// <summary>
        /// Unlike MakeDiskOnline, failures propagate; the 120-second timeout allows for slow disks.
        /// </summary>
        public static void CleanDisk(uint diskIndex)
        {
            StringBuilder script = new StringBuilder();
            script.AppendFormat("SELECT DISK {0}", diskIndex);
            script.AppendLine();
            script.AppendLine("CLEAN");
            script.AppendLine("EXIT");

            // Dump the script to a temp file and then open it.
            DiskPartExecute(script.ToString(), 120);
        }

        /// <summary>
        /// Clears the read-only attribute, wipes the disk, optionally converts it to GPT, then
        /// creates one primary partition over the free space and quick-formats it as NTFS; errors
        /// from DiskPartExecute propagate.
        /// </summary>
        public static void InitializeDisk(uint diskIndex, bool useGPT)
        {
            // We need to format the partition properly
            StringBuilder script = new StringBuilder();
            script.AppendFormat("SELECT DISK {0}", diskIndex);
            script.AppendLine();
            script.AppendLine("ATTRIBUTES DISK CLEAR READONLY");
            script.AppendLine("CLEAN");
            // Placed after CLEAN so the conversion runs on a disk that has just been wiped.
            if (useGPT)
                script.AppendLine("CONVERT GPT");
            script.AppendLine("CREATE PARTITION PRIMARY");
            script.AppendLine("FORMAT QUICK FS=NTFS");
            script.AppendLine("EXIT");

            // Dump the script to a temp file and then open it.
            DiskPartExecute(script.ToString(), 120);
        }

        /// <summary>
        /// True when diskpart's help text for CONVERT mentions "GPT"; a diskpart failure throws
        /// rather than returning false.
        /// </summary>
        public static bool SupportsGPT()
        {
            StringBuilder script = new StringBuilder();
            script.AppendLine("HELP CONVERT");

            // Dump the script to a temp file and then open it.
            string result = DiskPartExecute(script.ToString(), 120);
            return result.Contains("GPT");
        }

        /// <summary>
        /// Returns all of diskpart's standard output, or throws on a timeout or a nonzero exit
        /// code; the script file is deleted in every case.
        /// </summary>
        public static string DiskPartExecute(string commandScriptContents, int timeoutSeconds)
        {
            StringBuilder sb = new StringBuilder();

            string scriptFileName = System.IO.Path.GetTempFileName();
            try
            {
                // AppendText writes into the empty file that GetTempFileName created, so the file
                // holds only this script.
                using (System.IO.StreamWriter file = System.IO.File.AppendText(scriptFileName))
                    file.WriteLine(commandScriptContents);


                System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo();
                info.CreateNoWindow = true;
                info.UseShellExecute = false;
                // diskpart.exe -s %script_filename%
                info.FileName = "diskpart.exe";
                info.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                info.Arguments = "/s \"" + scriptFileName + "\"";
                info.RedirectStandardOutput = true;

                using (System.Diagnostics.Process proc = System.Diagnostics.Process.Start(info))
                {
                    string outputLine;


                    System.IO.StreamReader reader = proc.StandardOutput;
                    // The output is read on its own, so a diskpart that does not end cannot hold up
                    // the polls below.
                    System.Threading.Tasks.Task<string> output = reader.ReadToEndAsync();

                    bool exited = false;

                    // Polls every 500 ms, timeoutSeconds * 2 times; for example, 15 seconds gives
                    // 30 polls, about 15 seconds of waiting before lsTimeOut is thrown.
                    for (int iTimout = 0; iTimout < timeoutSeconds * 2; iTimout++)
                    {
                        if (proc.HasExited)
                        {
                            exited = true;
                            break;
                        }

                        System.Threading.Thread.Sleep(500);
                    }
                    if (!exited)
                        throw new Exception(lsTimeOut);
                    // The whole output, once diskpart has closed it.
                    outputLine = output.Result;
                    sb.Append(outputLine);
                    // On a nonzero exit code, the message holds the code and then the full output
                    // after a blank line.
                    if (proc.ExitCode != 0)
                        throw new Exception(lsError + " " + proc.ExitCode + "\n\n" + sb.ToString());
                    return sb.ToString();
                }
            }
            finally
            {
                System.IO.File.Delete(scriptFileName);
            }

        }
    }

    /// <summary>
    /// Its ErrorCode and ErrorDescription fields let callers inspect the failure without parsing
    /// the message.
    /// </summary>
    [Serializable]
    public class MSAPIException : ApplicationException
    {
        public readonly UInt32 ErrorCode;
        public readonly string ErrorDescription;
        /// <summary>
        /// The message is built as "{message}. Error#{code} - {description}"; for example,
        /// ("Mount", 2, "x") gives "Mount. Error#2 - x".
        /// </summary>
        public MSAPIException(string message, UInt32 errorCode, string errorDescription)
            :
            base(string.Format("{0}. Error#{1} - {2}", message, errorCode, errorDescription))
        {
            ErrorCode = errorCode;
            ErrorDescription = errorDescription;
        }
    }
}
