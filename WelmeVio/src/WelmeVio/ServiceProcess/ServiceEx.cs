using System;
using System.ServiceProcess;
using WelmeVio.Globalization;

namespace WelmeVio.ServiceProcess
{
	/// <summary>
	/// Controls Windows services named by enum values, whose [Description] is the service name.
	/// </summary>
	public static class ServiceEx
	{
		/// <summary>
		/// The [Description] text when present, else the enum value's own name.
		/// </summary>
		public static string GetServiceName(Enum service)
		{
			DescriptionAttribute description = (DescriptionAttribute)Attribute.GetCustomAttribute(
				service.GetType().GetField(service.ToString()), typeof(DescriptionAttribute));
			return description == null ? service.ToString() : description.Description;
		}

		public static ServiceControllerStatus GetServiceStatus(Enum service)
		{
			// "." is the local machine.
			return GetServiceStatus(service, ".");
		}

		public static ServiceControllerStatus GetServiceStatus(Enum service, string machineName)
		{
			return ServiceControlManager.GetStatus(GetServiceName(service), machineName);
		}

		/// <summary>
		/// "Automatic", "Manual" or "Disabled".
		/// </summary>
		public static string GetStartupType(Enum service)
		{
			// Always asks about the local machine.
			return ServiceControlManager.GetStartupType(GetServiceName(service));
		}

		public static void ServiceStart(Enum service, int timeout)
		{
			ServiceStart(service, timeout, ".");
		}

		/// <summary>
		/// Starts the service and waits up to timeout seconds until it runs.
		/// </summary>
		public static void ServiceStart(Enum service, int timeout, string machineName)
		{
			Change(service, timeout, machineName, ServiceControllerStatus.Running);
		}

		public static void ServiceStop(Enum service, int timeout)
		{
			ServiceStop(service, timeout, ".");
		}

		public static void ServiceStop(Enum service, int timeout, string machineName)
		{
			Change(service, timeout, machineName, ServiceControllerStatus.Stopped);
		}

		private static void Change(Enum service, int timeout, string machineName, ServiceControllerStatus status)
		{
			ServiceControlManager.SetStatus(GetServiceName(service), machineName, status);
			// The timeout is in seconds and counts from after the change is requested.
			DateTime until = DateTime.UtcNow.AddSeconds(timeout);
			// Polled every 250 ms, so a 30-second timeout allows about 120 checks. A service
			// already in the state returns after one check.
			while (GetServiceStatus(service, machineName) != status)
			{
				if (DateTime.UtcNow > until)
					throw new System.ServiceProcess.TimeoutException("The service " + GetServiceName(service) + " did not reach " + status);
				System.Threading.Thread.Sleep(250);
			}
		}
	}
}
