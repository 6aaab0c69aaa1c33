using System;
using System.ServiceProcess;

using WelmeVio.Logging;
using WelmeVio.RSM.Exceptions;

namespace WelmeVio.RSM
{
    /// <summary>
    /// Layer 5 (ever so slightly different) wrapper for removable storage manager functions
    /// </summary>
    [Serializable]
    public class RSMService
    {
        /// <summary>
        /// Gets the name of a service
        /// </summary>
        /// <param name="type">The requested service</param>
        /// <returns>The service name</returns>
        public static String GetServiceName(RSMServiceType type)
        {
            // Every member here forwards its arguments unchanged to ServiceEx. Nothing is
            // validated or caught at this layer, so null names, timeout units and failures behave
            // exactly as ServiceEx handles them.
            return WelmeVio.ServiceProcess.ServiceEx.GetServiceName(type);
        }

        /// <summary>
        /// Query the current service status for a service.  Status can be Running,Stopped, StartPending, StopPending, Paused, PausePending, ContinuePending
        /// </summary>
        /// <param name="type">The requested service</param>
        /// <returns>The service status</returns>
        public static ServiceControllerStatus GetServiceStatus(RSMServiceType type)
        {
            return WelmeVio.ServiceProcess.ServiceEx.GetServiceStatus(type);
        }

        /// <summary>
        /// Queries the current service status on another machine
        /// </summary>
        /// <param name="type">The service for which the status is requested</param>
        /// <param name="machineName">The machine upon which the service resides</param>
        /// <returns>The service status</returns>
        public static ServiceControllerStatus GetServiceStatus(RSMServiceType type, String machineName)
        {
            // The machine name is passed through as given; this class adds no check that the
            // machine can be reached.
            return WelmeVio.ServiceProcess.ServiceEx.GetServiceStatus(type, machineName);
        }

        /// <summary>
        /// Queries the start type of the service
        /// </summary>
        /// <param name="service">The service </param>
        /// <returns>A string containing the startup type</returns>
        public static String GetStartupType(RSMServiceType service)
        {
            // The startup type comes back as a string, not an enum, so callers compare text.
            return WelmeVio.ServiceProcess.ServiceEx.GetStartupType(service);
        }

        /// <summary>
        /// Starts a service on the local machine
        /// </summary>
        /// <param name="type">The service to start</param>
        /// <param name="timeout">Time to wait for start</param>
        public static void ServiceStart(RSMServiceType type, int timeout)
        {
            // The timeout is not range-checked here; its unit and what happens when it runs out
            // are decided by ServiceEx.
            WelmeVio.ServiceProcess.ServiceEx.ServiceStart(type, timeout);
        }

        /// <summary>
        /// Start a service on a remote machine
        /// </summary>
        /// <param name="type">The service to start</param>
        /// <param name="timeout">The time to wait for start</param>
        /// <param name="machineName">The remote machine upon which the service resides</param>
        public static void ServiceStart(RSMServiceType type, int timeout, String machineName)
        {
            WelmeVio.ServiceProcess.ServiceEx.ServiceStart(type, timeout, machineName);
        }

        /// <summary>
        /// Stops a service on the local machine
        /// </summary>
        /// <param name="type">The service to stop</param>
        /// <param name="timeout">Time to wait for exit</param>
        public static void ServiceStop(RSMServiceType type, int timeout)
        {
            // There is no status check before stopping, so stopping a service that is already
            // stopped behaves as ServiceEx does.
            WelmeVio.ServiceProcess.ServiceEx.ServiceStop(type, timeout);
        }

        /// <summary>
        /// Stops a service on a remote machine
        /// </summary>
        /// <param name="type">The service to stop</param>
        /// <param name="timeout">Time to wait for exit</param>
        /// <param name="machineName">The remote machine which hosts the service</param>
        public static void ServiceStop(RSMServiceType type, int timeout, String machineName)
        {
            WelmeVio.ServiceProcess.ServiceEx.ServiceStop(type, timeout, machineName);
        }

    }
}
