// Stand-in for the Windows service control manager: the installed services of this machine are
// the lines "<name> <startup type> <status>" of Windows\Services.txt under the data root, e.g.
// "ntmssvc Manual Running"; starting and stopping change the status there. Other machines cannot
// be reached, and a disabled service does not start.
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceProcess;

namespace WelmeVio.ServiceProcess
{
	internal static class ServiceControlManager
	{
		public static string GetStartupType(string service)
		{
			return Entry(service, null)[1];
		}

		public static ServiceControllerStatus GetStatus(string service, string machineName)
		{
			return (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), Entry(service, machineName)[2]);
		}

		public static void SetStatus(string service, string machineName, ServiceControllerStatus status)
		{
			string[] entry = Entry(service, machineName);
			if (entry[1] == "Disabled" && status == ServiceControllerStatus.Running)
				throw new InvalidOperationException(string.Format("Cannot start service {0} on computer '{1}': it is disabled.", service, machineName));
			List<string> lines = new List<string>(File.ReadAllLines(Table));
			lines[lines.IndexOf(string.Join(" ", entry))] = entry[0] + " " + entry[1] + " " + status;
			File.WriteAllLines(Table, lines);
		}

		private static string Table { get { return Path.Combine(ProductData.Folder("Windows"), "Services.txt"); } }

		private static string[] Entry(string service, string machineName)
		{
			if (machineName != null && machineName != "." && !string.Equals(machineName, Environment.MachineName, StringComparison.OrdinalIgnoreCase))
				throw new InvalidOperationException(string.Format("Cannot open Service Control Manager on computer '{0}'.", machineName));
			if (File.Exists(Table))
				foreach (string line in File.ReadAllLines(Table))
				{
					string[] entry = line.Split(' ');
					if (entry.Length == 3 && string.Equals(entry[0], service, StringComparison.OrdinalIgnoreCase))
						return entry;
				}
			throw new InvalidOperationException(string.Format("Service {0} was not found on computer '{1}'.", service, machineName ?? "."));
		}
	}
}
