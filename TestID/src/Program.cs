/*
 * Writes or removes an empty marker file in the working directory, named by the first argument, so
 * its presence reports the outcome. With "-d" as second argument an existing file is deleted and
 * nothing else runs. Otherwise remoting and the logging and settings proxies are set up, then
 * TestProcessAsUser is checked; success creates the file, failure is logged.
 */
using System;

namespace TestID {
  class Program {
    static void Main(string[] args) {
      RunTest(args);
    }

    public static void RunTest(String[] args) {
      String currentDir = ".";
      String fileName = Guid.Empty.ToString();
      if (args.Length > 0) {
        fileName = args[0];
        // Backslashes are trimmed from both ends, so "\name\" becomes "name".
        fileName = fileName.Trim('\\');
      }

      // Any failure in the delete path is swallowed, and execution falls through to the test
      // below.
      try {
        if (args.Length > 1 && args[1] == "-d" && System.IO.File.Exists(System.IO.Path.Combine(currentDir, fileName))) {
          System.IO.File.Delete(System.IO.Path.Combine(currentDir, fileName));
          return;
        }
      } catch { }

      WelmeVio.Daemons.WelmeVioDaemonRemotingConfiguration.SetupRemotingAsClientWithChannels();
      WelmeVio.Daemons.StandardLogging.StandardLoggingDaemonProxy.SetInstance(new WelmeVio.Daemons.StandardLogging.StandardLoggingDaemonCommandInvoker(new WelmeVio.Commands.Remoting.IpcConnectionSpecification()));
      WelmeVio.Daemons.Settings.SettingsDaemonProxy.SetInstance(new WelmeVio.Daemons.Settings.SettingsDaemonCommandInvoker(new WelmeVio.Commands.Remoting.IpcConnectionSpecification()), false);
      WelmeVio.UserId.TestProcessAsUser test = new WelmeVio.UserId.TestProcessAsUser();
      if (test.ISOK()) {
        try {
          // Create returns an open stream, closed at once: only the marker is wanted.
          System.IO.File.Create(System.IO.Path.Combine(currentDir, fileName)).Close();
        }
        catch (Exception e) {
          WelmeVio.Logging.EventLog.AlternateLog("TestID", "Failed to write file: " + e.ToString());
        }
      }
      else {
        WelmeVio.Logging.EventLog.AlternateLog("TestID", "Couldn't communicate with service");
      }
    }
  }
}
