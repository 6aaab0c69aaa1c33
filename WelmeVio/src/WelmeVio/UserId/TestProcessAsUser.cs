using System;
using WelmeVio.Daemons.StandardLogging;

namespace WelmeVio.UserId
{
	/// <summary>
	/// Tests that this process, under its user, reaches the service.
	/// </summary>
	public class TestProcessAsUser
	{
		/// <summary>
		/// True when a log entry made a round trip to the service's logging daemon.
		/// </summary>
		public bool ISOK()
		{
			try
			{
				StandardLoggingDaemonProxy.Log("Information", "TestProcessAsUser", string.Format("Process {0} running as {1} reached the service", Environment.CommandLine, Environment.UserName));
				return true;
			}
			catch
			{
				return false;
			}
		}
	}
}
