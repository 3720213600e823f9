/*
 * Finds network printers with NetworkConnectEngine and builds an IP print path for the first one.
 * Main parses the discovery type and the optional input and model list. It builds the engine from
 * a stderr logger, an SDK marshaller sharing that logger and a service object that always answers
 * true. It then starts the SDK, checks the input and blocks until the discovery-complete event,
 * lists each printer, builds the path and shuts the SDK down. Exit code 2 marks bad usage, and 1 a
 * failed startup or bad input.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using IXVEVO.CommonTools.CSI;
using IXVEVO.CommonTypes.CSI;
using IXVEVO.ConnectManager.CSI;

namespace IXVEVO.ConnectManager.Examples
{
    /// <summary>
    /// The caller's logger: writes the library's log lines to stderr.
    /// </summary>
    class ConsoleLogger : ILogger
    {
        /// <summary>
        /// Every method writes to standard error, so log lines stay apart from the results Main
        /// writes to standard output.
        /// </summary>
        public void LogInfo(string message, LogCat category)
        {
            Console.Error.WriteLine(category + ": " + message);
        }

        public void LogError(string message, LogCat category)
        {
            Console.Error.WriteLine(category + " error: " + message);
        }

        public void LogVerbose(string message, LogCat category, LogVerb verbosity)
        {
            Console.Error.WriteLine(category + " " + verbosity + ": " + message);
        }
    }

    /// <summary>
    /// Stand-in for Windows service control, which this example does not have: it reports every
    /// service, the print spooler among them, as running.
    /// </summary>
    class ServiceManipulatorStandIn : IServiceManipulator
    {
        /// <summary>
        /// Ignores its arguments and always returns true, so the engine carries on as if the named
        /// service were running.
        /// </summary>
        public bool MakeSureServiceIsRunning(string serviceName, int timeoutSeconds, int retries)
        {
            return true;
        }
    }

    /// <summary>
    /// Discover.exe TYPE [INPUT] [MODELS]: finds network printers and builds the IP print path for the
    /// first, the way the installer runs the library.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Chooses the engine check that fits the type: SingleIP and MulticastIP accept either an
        /// IPv4 or an IPv6 address, and AllDevices falls to the default, so its input, usually
        /// empty, is never checked.
        /// </summary>
        static bool IsValidInput(NetworkConnectEngine engine, DeviceDiscoveryType type, string input)
        {
            switch (type)
            {
                case DeviceDiscoveryType.SingleIP:
                case DeviceDiscoveryType.MulticastIP:
                    return engine.IsValidIPAddress(input) || engine.IsValidIPv6Address(input);
                case DeviceDiscoveryType.HostName:
                    return engine.IsValidIPHostname(input);
                case DeviceDiscoveryType.HardwareAddress:
                    return engine.IsValidMACAddress(input);
                default:
                    return true;
            }
        }

        static int Main(string[] args)
        {
            DeviceDiscoveryType type;
            if (args.Length < 1 || !Enum.TryParse(args[0], out type))
            {
                Console.Error.WriteLine("usage: Discover.exe TYPE [INPUT] [MODELS]; TYPE: " + string.Join(", ", Enum.GetNames(typeof(DeviceDiscoveryType))));
                return 2;
            }
            // Missing arguments become empty strings rather than null, so the engine always gets a
            // string for the input and the model list.
            string input = args.Length > 1 ? args[1] : string.Empty;
            string models = args.Length > 2 ? args[2] : string.Empty;

            ILogger logger = new ConsoleLogger();
            NetworkConnectEngine engine = new NetworkConnectEngine(logger, new SdiSdkMarshaller(logger), new ServiceManipulatorStandIn());

            // Read once and passed to startup and to every shutdown call, so both see the same
            // setting.
            bool firewall = engine.IsFireWallEnabled;
            Console.WriteLine("Firewall: " + firewall + ", IPv4: " + engine.IsIPv4Available + ", IPv6: " + engine.IsIPv6Available);
            if (engine.SdiSdkStartup(firewall) != ReturnStatusType.FinishedOK)
            {
                Console.WriteLine("The SDI SDK did not start.");
                return 1;
            }
            if (!IsValidInput(engine, type, input))
            {
                Console.WriteLine("Not a valid INPUT for " + type + ": \"" + input + "\"");
                // Once startup has succeeded, each return path shuts the SDK down first.
                engine.SdiSdkShutdown(firewall);
                return 1;
            }

            // Both handlers are attached before StartDeviceDiscovery so an early completion is not
            // missed; a ManualResetEvent stays set, so WaitOne returns even if Set ran before it.
            ManualResetEvent completed = new ManualResetEvent(false);
            engine.StatusEvent += (sender, e) => Console.WriteLine("Discovery " + ((StatusEventData)e).CurrentStep + "%");
            engine.NetworkDeviceDiscoveryComplete += (sender, e) => completed.Set();
            // Waits only when discovery reports Started; any other status goes straight to reading
            // the list. WaitOne has no timeout, so Main blocks for as long as the completion event
            // does not fire.
            if (engine.StartDeviceDiscovery(models, input, type) == ReturnStatusType.Started)
            {
                completed.WaitOne();
            }

            List<Installer_NetworkPrinter> printers = engine.GetDiscoveredDevices();
            Console.WriteLine(printers.Count + " printer(s) found.");
            foreach (Installer_NetworkPrinter printer in printers)
            {
                // Both calls fill fields on the printer object passed in; their statuses are
                // ignored, so a failed lookup just prints whatever the fields hold.
                engine.GetIPv6Addresses(printer);
                engine.RetrieveDomainNameFromDiscoveredDevice(printer);
                Console.WriteLine("  " + printer.ModelName + ": MAC " + printer.HardwareAddress + ", host " + printer.HostName
                    + ", IPv4 " + printer.IPv4Address + ", IPv6 " + printer.IPv6Addresses + ", domain " + printer.DomainName);
            }
            if (printers.Count > 0)
            {
                if (engine.BuildIPPrintPath(printers[0]) == ReturnStatusType.FinishedOK)
                {
                    Console.WriteLine("Port " + engine.CurrentPrinterPort.PortName + " prints to " + engine.CurrentPrinterPort.HostNameOrIPAddress);
                }
                else
                {
                    Console.WriteLine("The IP print path was not built.");
                }
            }

            // Returns 0 even when no printer was found or the path was not built.
            engine.SdiSdkShutdown(firewall);
            return 0;
        }
    }
}
