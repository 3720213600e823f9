using System;

namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// This enumeration specifies the category of a log message.
    /// </summary>
    public enum LogCat
    {
        Eng,
        Util,
        Event
    }

    /// <summary>
    /// This enumeration specifies the kind of a verbose log message.
    /// </summary>
    public enum LogVerb
    {
        Comm
    }

    /// <summary>
    /// The logger that the caller of the library hands in.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Logs an information message.
        /// </summary>
        void LogInfo(string message, LogCat category);

        /// <summary>
        /// Logs an error message.
        /// </summary>
        void LogError(string message, LogCat category);

        /// <summary>
        /// Logs a verbose message.
        /// </summary>
        void LogVerbose(string message, LogCat category, LogVerb verbosity);
    }

    /// <summary>
    /// The service control that the caller of the library hands in.
    /// </summary>
    public interface IServiceManipulator
    {
        /// <summary>
        /// Makes sure that the named service runs, starting it when it is stopped.
        /// </summary>
        /// <param name="serviceName">The name of the service.</param>
        /// <param name="timeoutSeconds">The time to wait for the service to start.</param>
        /// <param name="retries">The number of tries.</param>
        /// <returns>True if the service runs.</returns>
        bool MakeSureServiceIsRunning(string serviceName, int timeoutSeconds, int retries);
    }

    /// <summary>
    /// A printer found on the network.
    /// </summary>
    public class Installer_NetworkPrinter
    {
        /// <summary>
        /// The index of the printer in the SDK's discovered devices.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// The model name.
        /// </summary>
        public string ModelName { get; set; }

        /// <summary>
        /// The MAC address.
        /// </summary>
        public string HardwareAddress { get; set; }

        /// <summary>
        /// The host name.
        /// </summary>
        public string HostName { get; set; }

        /// <summary>
        /// The IPv4 address, or "IPv6" for a printer reached by IPv6 only.
        /// </summary>
        public string IPv4Address { get; set; }

        /// <summary>
        /// The IPv6 addresses, separated by semicolons.
        /// </summary>
        public string IPv6Addresses { get; set; }

        /// <summary>
        /// The number of IPv6 addresses.
        /// </summary>
        public uint numIPv6Addresses { get; set; }

        /// <summary>
        /// The domain name.
        /// </summary>
        public string DomainName { get; set; }
    }

    /// <summary>
    /// A printer port built for a network printer.
    /// </summary>
    public class Installer_NetworkPrinterPort
    {
        /// <summary>
        /// The host name or IP address that the port prints to.
        /// </summary>
        public string HostNameOrIPAddress { get; set; }

        /// <summary>
        /// The port name.
        /// </summary>
        public string PortName { get; set; }
    }

    /// <summary>
    /// Extension methods for objects.
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// True if the object is not null.
        /// </summary>
        public static bool IsNotNull(this object value)
        {
            return value != null;
        }
    }
}
