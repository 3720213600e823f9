/*
 * Wraps an SDI SDK interface to run network printer discovery and prepare an IP print port. Each
 * SDK return code becomes a bool or ReturnStatusType, and the code logs as it goes.
 * StartDeviceDiscovery stores a model filter, resets progress to 0 and hands one shared callback
 * to the SDK. callbackStatusFireEvent then records each progress value in m_percentComplete and
 * raises StatusEvent, plus NetworkDeviceDiscoveryComplete at 100, while the progress properties
 * and StopDeviceDiscovery read that same field. GetDiscoveredDevices walks the SDK's device
 * indexes, filters by the stored models and fills Installer_NetworkPrinter objects, whose Index
 * feeds GetIPv6Addresses, RetrieveDomainNameFromDiscoveredDevice and BuildIPPrintPath. SDK calls
 * sit in try/catch blocks, and their exceptions are logged and turned into failure values rather
 * than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using IXVEVO.CommonTools.CSI;
using IXVEVO.CommonTypes.CSI;
using System.Threading;


namespace IXVEVO.ConnectManager.CSI
{
    /// <summary>
    /// This class implements the methods for the Network Connect Engine.
    /// </summary>
    public class NetworkConnectEngine : INetworkConnectEngine
    {
        /// <summary>
        /// Used by every member, and the constructor calls it at once, so passing a null logger
        /// throws there before any other field matters.
        /// </summary>
        readonly ILogger m_logger;
        /// <summary>
        /// Every discovery, lookup and validation call goes through this interface, and each of its
        /// return codes is compared against SdiSdkReturnCode.Success.
        /// </summary>
        readonly ISdiSdk m_sdiSdk;
        /// <summary>
        /// Used only by BuildIPPrintPath, to make sure the Spooler service is running before a port
        /// is built.
        /// </summary>
        readonly IServiceManipulator m_serviceManipulator;

        /// <summary>
        /// Progress delegate handed to every discovery call. It is created once in the constructor,
        /// so the SDK always receives the same instance and the engine keeps it referenced for its
        /// whole lifetime.
        /// </summary>
        Callback m_callbackStatus = null;
        /// <summary>
        /// Filled by BuildIPPrintPath and read or replaced through CurrentPrinterPort. It stays
        /// null until one of those sets it.
        /// </summary>
        Installer_NetworkPrinterPort m_printerPort = null;
        /// <summary>
        /// Last discovery progress. -1 means no discovery has been started on this engine,
        /// StartDeviceDiscovery sets 0, the callback stores values clamped to 0..100, and
        /// StopDeviceDiscovery forces 100.
        /// </summary>
        int m_percentComplete = -1;
        /// <summary>
        /// Pipe-delimited model filter stored by StartDeviceDiscovery and split by
        /// GetDiscoveredDevices. An empty value means every device passes.
        /// </summary>
        string m_modelList = string.Empty;
        /// <summary>
        /// Created lazily on the first progress callback and then reused, so every StatusEvent
        /// handler receives the same object with only CurrentStep changed.
        /// </summary>
        StatusEventData m_sed = null;
        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="sdisdk">The SDI sdk.</param>
        /// <param name="serviceManipulator">The service manipulator.</param>
        public NetworkConnectEngine(ILogger logger, ISdiSdk sdisdk, IServiceManipulator serviceManipulator)
        {
            m_logger = logger;
            m_sdiSdk = sdisdk;
            m_serviceManipulator = serviceManipulator;
            // Binding the callback to this instance makes SDK progress always land in this
            // engine's m_percentComplete and m_sed.
            m_callbackStatus = new Callback(this.callbackStatusFireEvent);
            m_printerPort = null;
            m_sed = null;
            m_logger.LogInfo("Constructor called", LogCat.Eng);
        }

        /// <summary>
        /// True if the Windows firewall is enabled
        /// </summary>
        public bool IsFireWallEnabled
        {
            // The SDK is asked on every read and nothing is cached. Both an exception and any
            // non-Success code yield false, so false covers both a disabled firewall and a failed
            // query.
            get
            {
                SdiSdkReturnCode result;
                try
                {
                    result = m_sdiSdk.FirewallIsEnabled();
                }
                catch (Exception ex)
                {
                    m_logger.LogError("Error on SDI_FirewallIsEnabled(): " + ex.Message, LogCat.Eng);
                    return false;
                }

                if (result == SdiSdkReturnCode.Success)
                {
                    m_logger.LogInfo("Windows firewall enabled.", LogCat.Eng);
                    return true;
                }
                else
                {
                    m_logger.LogInfo("Windows firewall not enabled.", LogCat.Eng);
                    return false;
                }

            }
        }
        /// <summary>
        /// True if IP v4 is available
        /// </summary>
        public bool IsIPv4Available
        {
            // Asked fresh on each read, like the firewall check. GetDiscoveredDevices reads this
            // once per listed device that reports IPv6 addresses, costing an extra SDK call and
            // log line for each.
            get
            {
                SdiSdkReturnCode result;
                try
                {
                    result = m_sdiSdk.IsIPAvailable();
                }
                catch (Exception ex)
                {
                    m_logger.LogError("Error on SDI_isIPAvailable(): " + ex.Message, LogCat.Eng);
                    return false;
                }

                if (result == SdiSdkReturnCode.Success)
                {
                    m_logger.LogInfo("IPv4 available.", LogCat.Eng);
                    return true;
                }
                else
                {
                    m_logger.LogInfo("IPv4 not available.", LogCat.Eng);
                    return false;
                }

            }
        }

        /// <summary>
        /// True if IP v6 is available
        /// </summary>
        public bool IsIPv6Available
        {
            // Same mapping as the IPv4 check: only Success gives true, while exceptions and other
            // codes give false.
            get
            {
                SdiSdkReturnCode result;
                try
                {
                    result = m_sdiSdk.IsIPv6Available();
                }
                catch (Exception ex)
                {
                    m_logger.LogError("Error on SDI_isIPv6Available(): " + ex.Message, LogCat.Eng);
                    return false;
                }

                if (result == SdiSdkReturnCode.Success)
                {
                    m_logger.LogInfo("IPv6 available.", LogCat.Eng);
                    return true;
                }
                else
                {
                    m_logger.LogInfo("IPv6 not available.", LogCat.Eng);
                    return false;
                }

            }
        }

        /// <summary>
        /// True if device discovery is complete.
        /// </summary>
        public bool IsDeviceDiscoveryDone
        {
            get 
            {
                m_logger.LogInfo("IsDeviceDiscoveryDone called, percent complete = " + m_percentComplete.ToString(), LogCat.Eng);

                // Only exactly 100 counts as done. Both the callback's clamp and
                // StopDeviceDiscovery produce that value, so a run whose progress stops below 100
                // stays not-done until StopDeviceDiscovery is called.
                if (m_percentComplete == 100)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The percent complete of the device discovery process
        /// </summary>
        public int DeviceDiscoveryPercentComplete
        {
            get
            {
                m_logger.LogInfo("DeviceDiscoveryPercentComplete called, percent complete = " + m_percentComplete.ToString(), LogCat.Eng);

                // Maps the -1 never-started marker to 0, so before any StartDeviceDiscovery call
                // this reads the same as a run that has just begun.
                if (m_percentComplete < 0)
                {
                    return 0;
                }

                return m_percentComplete;
            }
        }

        /// <summary>
        /// The currently selected printer port.
        /// </summary>
        public Installer_NetworkPrinterPort CurrentPrinterPort
        {
            get
            {
                m_logger.LogInfo("CurrentPrinterPort called.", LogCat.Eng);
                if (m_printerPort == null)
                {
                    m_logger.LogInfo("printer port not set yet", LogCat.Eng);
                }
                else
                {
                    m_logger.LogInfo("printer = " + m_printerPort.HostNameOrIPAddress + ", port = " + m_printerPort.PortName, LogCat.Eng);
                }
                // Returns the stored reference itself. Changes a caller makes to its fields change
                // the engine's port, and BuildIPPrintPath later overwrites fields of this same
                // object.
                return m_printerPort;
            }
            set
            {
                // Assigning null here makes the next successful BuildIPPrintPath create a fresh
                // port object instead of reusing one.
                m_printerPort = value;
            }
        }

        /// <summary>
        /// Sets the SDI logging level.
        /// </summary>
        public ReturnStatusType SdiSdkSetLoggingLevel(SdiSdkLoggingLevel loggingLevel)
        {
            m_logger.LogInfo("SdiSdkSetLoggingLevel called.", LogCat.Eng);
            SdiSdkReturnCode result;
            try
            {
                result = m_sdiSdk.SetLoggingLevel(loggingLevel);
            }
            catch (Exception ex)
            {
                m_logger.LogError("Error on SDI_setLoggingLevel(): " + ex.Message, LogCat.Eng);
                // Unlike startup and shutdown, an exception here maps to FinishedFailError, the
                // same value a non-Success return code gives.
                return ReturnStatusType.FinishedFailError;
            }

            if (result == SdiSdkReturnCode.Success)
            {
                m_logger.LogInfo("SDI SDK setLoggingLevel succeeded.", LogCat.Eng);
                return ReturnStatusType.FinishedOK;
            }
            else
            {
                m_logger.LogInfo("SDI_setLoggingLevel call failed, return code = " + result.ToString(), LogCat.Eng);
                return ReturnStatusType.FinishedFailError;
            }
        }

        /// <summary>
        /// Start the SDI SDK.
        /// </summary>
        /// <param name="openFwApplicationException">True to open a firewall exception.</param>
        /// <returns>The command return data.</returns>
        public ReturnStatusType SdiSdkStartup(bool openFwApplicationException)
        {
            m_logger.LogInfo("SdiSdkStartup called.", LogCat.Eng);
            SdiSdkReturnCode result;
            try
            {
                result = m_sdiSdk.Startup(openFwApplicationException);
            }
            catch (Exception ex)
            {
                m_logger.LogError("Error on SDI_startup(): " + ex.Message, LogCat.Eng);
                // An exception returns FinishedFail, while a non-Success code returns
                // FinishedFailError. Callers can therefore tell a call that threw from one the SDK
                // refused.
                return ReturnStatusType.FinishedFail;
            }

            if (result == SdiSdkReturnCode.Success)
            {
                m_logger.LogInfo("SDI SDK startup succeeded.", LogCat.Eng);
                return ReturnStatusType.FinishedOK;
            }
            else
            {
                m_logger.LogInfo("SDI_startup call failed, return code = " + result.ToString(), LogCat.Eng);
                return ReturnStatusType.FinishedFailError;
            }
        }

        /// <summary>
        /// Shut down the SDI SDK.
        /// </summary>
        /// <param name="closeFwApplicationException">True to close the firewall exception.</param>
        /// <returns>The command return data.</returns>
        public ReturnStatusType SdiSdkShutdown(bool closeFwApplicationException)
        {
            m_logger.LogInfo("SdiSdkShutdown called.", LogCat.Eng);
            SdiSdkReturnCode result;
            try
            {
                result = m_sdiSdk.Shutdown(closeFwApplicationException);
            }
            catch (Exception ex)
            {
                m_logger.LogError("Error on SDI_shutdown(): " + ex.Message, LogCat.Eng);
                // Uses the same mapping as startup: FinishedFail for an exception,
                // FinishedFailError for a refused call.
                return ReturnStatusType.FinishedFail;
            }

            if (result == SdiSdkReturnCode.Success)
            {
                m_logger.LogInfo("SDI SDK shutdown succeeded.", LogCat.Eng);
                return ReturnStatusType.FinishedOK;
            }
            else
            {
                m_logger.LogInfo("SDI_shutdown call failed, return code = " + result.ToString(), LogCat.Eng);
                return ReturnStatusType.FinishedFailError;
            }
        }

        /// <summary>
        /// Start network device discovery.
        /// </summary>
        /// <param name="searchString">The search string pdu delimited by "|".</param>
        /// <param name="inputString">The input string.</param>
        /// <param name="discoveryType">The search type.</param>
        /// <returns>The command return data.</returns>
        public unsafe ReturnStatusType StartDeviceDiscovery(string searchString, string inputString, DeviceDiscoveryType discoveryType)
        {
            m_logger.LogInfo("Network device discovery called.", LogCat.Eng);
            m_logger.LogInfo("  searchString = " + searchString, LogCat.Eng);
            m_logger.LogInfo("  inputString = " + inputString, LogCat.Eng);
            m_logger.LogInfo("  discoveryType = " + discoveryType, LogCat.Eng);
            // The search string is only stored here and never sent to the SDK. It filters results
            // later in GetDiscoveredDevices, so the filter in force is the one given with the most
            // recent start, and null becomes the empty no-filter value.
            m_modelList = searchString ?? string.Empty;
            // Resetting to 0 makes IsDeviceDiscoveryDone false and brings this run under
            // StopDeviceDiscovery's wait loop. The value stays 0 if the SDK refuses the start or
            // the type is unknown.
            m_percentComplete = 0;

            SdiSdkReturnCode result;

            try
            {
                switch (discoveryType)
                {
                    // Both IP types share DiscoverIP, and inputString is passed through unchanged,
                    // so the caller supplies an address in whatever form the SDK accepts.
                    case DeviceDiscoveryType.SingleIP:
                    case DeviceDiscoveryType.MulticastIP:
                        // Each targeted lookup passes null, the shared callback and IntPtr.Zero.
                        // Progress for every discovery type therefore comes back through
                        // callbackStatusFireEvent.
                        result = m_sdiSdk.DiscoverIP(inputString, null, m_callbackStatus, IntPtr.Zero);
                        break;

                    case DeviceDiscoveryType.HostName:
                        result = m_sdiSdk.DiscoverHostName(inputString, null, m_callbackStatus, IntPtr.Zero);
                        break;

                    case DeviceDiscoveryType.HardwareAddress:
                        result = m_sdiSdk.DiscoverMAC(inputString, null, m_callbackStatus, IntPtr.Zero);
                        break;
                    case DeviceDiscoveryType.AllDevices:
                        // Whole-network discovery takes its attempt count, discovery mask and hop
                        // limits from SdiSdkConstants. The casts convert them to the unsigned and
                        // signed parameter types this call takes.
                        result = m_sdiSdk.StartDiscoveringDevices(
                            null,
                            m_callbackStatus,
                            IntPtr.Zero,
                            (uint)SdiSdkConstants.NumberDiscoveryAttempts,
                            (uint)SdiSdkConstants.DiscoveryTypeAll,
                            (int)SdiSdkConstants.DefaultSLPHops,
                            (int)SdiSdkConstants.DefaultWSD6Hops
                        );
                        break;
                    // An unknown type fails without firing the completion event, unlike an SDK
                    // refusal below. Progress has already been set to 0 by then.
                    default:
                        m_logger.LogInfo("Network device discovery failed, bad discovery type.", LogCat.Eng);
                        return ReturnStatusType.FinishedFail;

                }
            }
            catch (Exception ex)
            {
                m_logger.LogError("Error on SDI discovery: " + ex.Message, LogCat.Eng);
                return ReturnStatusType.FinishedFail;
            }

            // Started only means the SDK accepted the request. Results arrive later through the
            // callback and are read with GetDiscoveredDevices once progress reaches 100.
            if (result == SdiSdkReturnCode.Success)
            {
                m_logger.LogInfo("Network device discovery started successfully.", LogCat.Eng);

                m_logger.LogInfo("Returning: Started", LogCat.Eng);
                return ReturnStatusType.Started;
            }
            //there was a general error, potentially discovery is already in progress.
            if (result == SdiSdkReturnCode.GeneralError)
            {
                // GeneralError only gets its own log wording. Both it and any other non-Success
                // code take the same failure path below.
                m_logger.LogInfo("Network device discovery returned 'General Error' - return code = " + result, LogCat.Eng);
            }
            else
            {
                m_logger.LogInfo("Network device discovery failed, return code = " + result, LogCat.Eng);
            }
            //fire an event that we're done.
            CompletionEventData networkDeviceDiscoveryData = new CompletionEventData(StatusEventType.NetworkDeviceDiscoveryStatus, ReturnStatusType.FinishedFail);
            // A refused start still raises NetworkDeviceDiscoveryComplete with FinishedFail,
            // before this method returns and on the caller's thread. Listeners waiting for
            // completion therefore get a result even though no callback will come.
            this.FireNetworkDeviceDiscoveryCompleteEvent("NetworkDeviceDiscoveryComplete", networkDeviceDiscoveryData);
            m_logger.LogInfo("Returning: FinishedFailError", LogCat.Eng);
            return ReturnStatusType.FinishedFail;
        }

        /// <summary>
        /// Stop network device discovery.
        /// </summary>
        /// <returns>The command return data.</returns>
        public ReturnStatusType StopDeviceDiscovery()
        {
            // Polls at most 10 times, 500 ms apart (about 5 seconds), and only while progress is
            // between 0 and 7. For example, progress stuck at 3 gives ten sleeps and then a stop
            // anyway, while -1 (never started) or 8 and above skips the wait.
            int waitForChangeTries = 0;
            //we need to wait for the percent complete to reach 8 before stopping
            //in case a search isn't done yet.
            while (waitForChangeTries < 10 && m_percentComplete >= 0 && m_percentComplete < 8)
            {
                m_logger.LogInfo("Sleeping, percent complete = " + m_percentComplete, LogCat.Eng);
                //wait for 500 ms.
                Thread.Sleep(500);
                waitForChangeTries++;
            }
            //give it full credit for stopping.
            m_percentComplete = 100;

            // Progress was forced to 100 just before this SDK call, so IsDeviceDiscoveryDone
            // reports true even if the stop below throws or fails. No status or completion event
            // is raised for this forced value.
            SdiSdkReturnCode result;

            //stop discovery.
            try
            {
                m_logger.LogInfo("Calling SDI_stopDiscoveryingDevices()", LogCat.Eng);
                result = m_sdiSdk.StopDiscoveringDevices();
            }
            catch (Exception ex)
            {

                m_logger.LogError("Error on SDI_stopDiscoveringDevices(): " + ex.Message, LogCat.Eng);
                return ReturnStatusType.FinishedFail;
            }

            //handle the result
            m_logger.LogInfo("SDI_stopDiscoveryingDevices() returned " + result, LogCat.Eng);
            // NoDiscoveryInProgress counts as success, so stopping an idle or already finished
            // discovery returns FinishedOK.
            if (result == SdiSdkReturnCode.Success || result == SdiSdkReturnCode.NoDiscoveryInProgress)
            {
                return ReturnStatusType.FinishedOK;
            }

            return ReturnStatusType.FinishedFail;
        }

        /// <summary>
        /// Callback method that is called when the device discovery percent complete changes.
        /// </summary>
        /// <param name="progress">The percent complete.</param>
        /// <param name="pPrivateData">Not used.</param>
        /// <param name="done">True when done.</param>
        /// <returns>True</returns>
        private bool callbackStatusFireEvent(uint progress, IntPtr pPrivateData, bool done)
        {
            // Clamps out-of-range progress: 150 becomes 100 and is then treated as completion
            // below.
            if (progress > 100)
            {
                progress = 100;
            }

            // Built once per engine and never reset, so later discovery runs send the same object
            // with the same fixed fields.
            if (m_sed == null)
            {
                m_sed = new StatusEventData();
                m_sed.EventType = StatusEventType.NetworkDeviceDiscoveryStatus;
                m_sed.Text = "NetworkDeviceDiscoveryStatus";
                m_sed.CurrentStatus = ReturnStatusType.FinishedOK;
                m_sed.IsCritical = false;
                m_sed.PDUEngineName = StatusEventType.NetworkDeviceDiscoveryStatus.ToString();
                m_sed.PDUName = String.Empty;
                m_sed.Priority = 0;
                // NumberOfSteps of 100 lets listeners read CurrentStep directly as a percent.
                m_sed.NumberOfSteps = 100;
            }

            // The progress properties and StopDeviceDiscovery read this field to follow the run
            // started by StartDeviceDiscovery.
            m_percentComplete = (int)progress;
            m_sed.CurrentStep = m_percentComplete;
            // StatusEvent fires on every callback, including the one at 100. That call comes
            // before the completion event, so listeners see the final percent first.
            this.FireStatusEvent("NetworkDeviceDiscoveryStatus", m_sed);

            // Completion depends only on progress reaching 100 after clamping. If the SDK reports
            // 100 twice, the completion event is raised twice.
            if (progress == 100)
            {
                CompletionEventData networkDeviceDiscoveryData = new CompletionEventData(StatusEventType.NetworkDeviceDiscoveryStatus, ReturnStatusType.FinishedOK);
                this.FireNetworkDeviceDiscoveryCompleteEvent("NetworkDeviceDiscoveryComplete", networkDeviceDiscoveryData);
            }

            // The SDK always receives true from this callback.
            return true;
        }

        /// <summary>
        /// Gets a list of networked devices discovered.
        /// </summary>
        /// <returns>The list of devices.</returns>
        public List<Installer_NetworkPrinter> GetDiscoveredDevices()
        {
            m_logger.LogInfo("Called.", LogCat.Eng);

            // Splits the stored filter on '|' and drops empty pieces. "AB||CD|" gives {"AB","CD"},
            // while an empty or all-pipe string gives no models, which lets every device through.
            string[] modelsToUse = m_modelList.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            
            // 50 is only the starting capacity; the list grows past it if more devices match.
            List<Installer_NetworkPrinter> printers = new List<Installer_NetworkPrinter>(50);

            int numDevicesFound = 0;
            SdiSdkReturnCode result;

            try
            {
                // If this count call throws or returns anything but Success, the method returns
                // the still-empty list.
                result = m_sdiSdk.GetNumDiscoveredDevices(out numDevicesFound);
            }
            catch (Exception ex)
            {

                m_logger.LogError("Error on SDI_getNumDiscoveredDevices(): " + ex.Message, LogCat.Eng);
                return printers;
            }

            if (result != SdiSdkReturnCode.Success)
            {
                m_logger.LogInfo("Returning, discovery found no devices.", LogCat.Eng);
                return printers;
            }

            if (modelsToUse.Length > 0)
            {
                m_logger.LogInfo("Filtering for the following " + modelsToUse.Length + " models: ", LogCat.Eng);
                foreach (string model in modelsToUse)
                {
                    m_logger.LogInfo("   " + model, LogCat.Eng);
                }
            }
            m_logger.LogInfo("Filtering through " + numDevicesFound.ToString() + " devices.", LogCat.Eng);

            // One 500-character builder is shared by every getter in the loop. Each value is read
            // with ToString right after its call, before the next call passes the builder again.
            uint bufSize = 500;
            StringBuilder sb = new StringBuilder((int)(bufSize));
            uint sizeCopied;
            int j = 0;
            // i runs from 0 to count-1 over the SDK's discovery indexes. The same index is later
            // stored in printer.Index for per-device calls.
            for (int i = 0; i < numDevicesFound; i++)
            {
                Installer_NetworkPrinter printer = new Installer_NetworkPrinter();

                try
                {
                    // An exception from any getter ends the whole scan and returns the devices
                    // collected so far. A non-Success code only skips this device.
                    result = m_sdiSdk.GetModelName(i, sb, bufSize, out sizeCopied);
                }
                catch (Exception ex)
                {

                    m_logger.LogError("Error on SDI_getModelName(): " + ex.Message, LogCat.Eng);
                    return printers;
                }

                if (result != SdiSdkReturnCode.Success)
                {
                    continue;
                }
                printer.ModelName = sb.ToString();
                m_logger.LogVerbose("Found Printer ModelName = " + printer.ModelName, LogCat.Eng, LogVerb.Comm);

                bool foundMatch = false;

                if (modelsToUse.Length > 0)
                {
                    foreach (string model in modelsToUse)
                    {
                        // Matching is substring and case-sensitive, and the first hit wins. Filter
                        // "AB" accepts model "XAB-1" but not "xab-1".
                        if (printer.ModelName.Contains(model))
                        {
                            m_logger.LogInfo("Match found:  " + model, LogCat.Eng);
                            foundMatch = true;
                            break;
                        }
                    }
                }
                else
                {
                    foundMatch = true;
                }

                if (foundMatch)
                {
                    // The index is set before the address lookups, but a device that then fails
                    // one of them is never added.
                    printer.Index = i;

                    //get the mac address
                    try
                    {
                        result = m_sdiSdk.GetMACAddress(i, sb, bufSize, out sizeCopied);
                    }
                    catch (Exception ex)
                    {

                        m_logger.LogError("Error on SDI_getMACAddress(): " + ex.Message, LogCat.Eng);
                        return printers;
                    }
                    if (result == SdiSdkReturnCode.Success)
                    {
                        printer.HardwareAddress = sb.ToString();
                    }
                    else
                    {
                        // A failed MAC, host name or IPv4 lookup drops the device entirely rather
                        // than adding it with a blank field.
                        continue;
                    }

                    //get the host name
                    try
                    {
                        result = m_sdiSdk.GetHostName(i, sb, bufSize, out sizeCopied);
                    }
                    catch (Exception ex)
                    {

                        m_logger.LogError("Error on SDI_getHostName(): " + ex.Message, LogCat.Eng);
                        return printers;
                    }
                    if (result == SdiSdkReturnCode.Success)
                    {
                        printer.HostName = sb.ToString();
                    }
                    else
                    {
                        continue;
                    }

                    //get the IP address
                    try
                    {
                        result = m_sdiSdk.GetIPAddress(i, sb, bufSize, out sizeCopied);
                    }
                    catch (Exception ex)
                    {

                        m_logger.LogError("Error on SDI_getIPAddress(): " + ex.Message, LogCat.Eng);
                        return printers;
                    }
                    if (result == SdiSdkReturnCode.Success)
                    {
                        // An all-zero IPv4 address is replaced by the marker "IPv6".
                        // BuildIPPrintPath checks for that marker and uses the host name instead.
                        if (sb.ToString() == "0.0.0.0")
                        {
                            printer.IPv4Address = "IPv6";
                        }
                        else
                        {
                            printer.IPv4Address = sb.ToString();
                        }
                    }
                    else
                    {
                        continue;
                    }

                    //get the IPv6 address
                    uint numAddresses = 0;
                    try
                    {
                        // Only the reported address count decides what follows. With a positive
                        // count, the builder text and count are copied, and if IsIPv4Available
                        // reads false the IPv4 field becomes the "IPv6" marker even when a real
                        // IPv4 address was stored.
                        result = m_sdiSdk.GetIPv6Addresses(i, sb, bufSize, out numAddresses, out sizeCopied);
                        if (numAddresses > 0)
                        {
                            if (sb.IsNotNull())
                            {
                                printer.IPv6Addresses = sb.ToString();
                                printer.numIPv6Addresses = numAddresses;
                            }
                            if (!IsIPv4Available)
                            {
                                printer.IPv4Address = "IPv6";
                            }
                        }
                    }
                    catch (Exception ex)
                    {

                        m_logger.LogError("Error on SDI_getIPv6Addresses(): " + ex.Message, LogCat.Eng);
                        return printers;
                    }

                    // j always equals printers.Count at this point and is used only for the
                    // closing log line.
                    printers.Add(printer);
                    j++;
                }
            }

            m_logger.LogInfo("GetDiscoveredDevices completed, found " + j.ToString() + " devices.", LogCat.Eng);
            return printers;
        }

        /// <summary>
        /// Refreshes one device's IPv6 list using its discovery Index and a 1000-character builder.
        /// NoV6Addresses counts as success, so the device's IPv6 fields are then overwritten from
        /// the builder and the returned count.
        /// </summary>
        public ReturnStatusType GetIPv6Addresses(Installer_NetworkPrinter networkDevice)
        {
            m_logger.LogInfo("GetIPv6Addresses called.", LogCat.Eng);

            uint bufSize = 1000;
            StringBuilder sb = new StringBuilder((int)(bufSize));
            uint sizeCopied;
            uint numAddresses;
            try
            {
                SdiSdkReturnCode result = m_sdiSdk.GetIPv6Addresses(networkDevice.Index, sb, bufSize, out numAddresses, out sizeCopied);
                // Any other non-Success code, or an exception, leaves the device unchanged and
                // returns FinishedFail.
                if (result != SdiSdkReturnCode.Success && result != SdiSdkReturnCode.NoV6Addresses)
                {
                    m_logger.LogError("SDI_getIPv6Addresses failed, return code = " + result.ToString(), LogCat.Eng);
                    return ReturnStatusType.FinishedFail;
                }
            }
            catch (Exception ex)
            {

                m_logger.LogError("Error on GetIPv6Addresses(): " + ex.Message, LogCat.Eng);
                return ReturnStatusType.FinishedFail;
            }

            networkDevice.IPv6Addresses = sb.ToString();
            networkDevice.numIPv6Addresses = numAddresses;

            return ReturnStatusType.FinishedOK;
        }

        /// <summary>
        /// Checks the supplied IP address for valid format.  NOTE:  does not check if test is on the network or not.
        /// </summary>
        /// <param name="ipAddress">The IP address string.</param>
        /// <returns>True if valid</returns>
        public bool IsValidIPAddress(string ipAddress)
        {
            // Starting at Failure means an exception from the SDK leaves this value in place. The
            // method then returns false instead of throwing.
            SdiSdkReturnCode result = SdiSdkReturnCode.Failure;
            try
            {
                m_logger.LogInfo("Calling SDI_isValidIPAddress()", LogCat.Eng);
                result = m_sdiSdk.IsValidIPAddress(ipAddress);
            }
            catch (Exception ex)
            {

                m_logger.LogError("Error on SDI_isValidIPAddress(): " + ex.Message, LogCat.Eng);
            }

            if (result == SdiSdkReturnCode.Success)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks the supplied IPv6 address for valid format.  NOTE:  does not check if test is on the network or not.
        /// </summary>
        /// <param name="ipv6Address">The IP address string.</param>
        /// <returns>True if valid</returns>
        public bool IsValidIPv6Address(string ipv6Address)
        {
            // Same scheme as the IPv4 check: only Success gives true, and a throwing call leaves
            // Failure and gives false.
            SdiSdkReturnCode result = SdiSdkReturnCode.Failure;
            try
            {
                m_logger.LogInfo("Calling SDI_isValidIPv6Address()", LogCat.Eng);
                result = m_sdiSdk.IsValidIPv6Address(ipv6Address);
            }
            catch (Exception ex)
            {

                m_logger.LogError("Error on SDI_isValidIPv6Address(): " + ex.Message, LogCat.Eng);
            }

            if (result == SdiSdkReturnCode.Success)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks the IP hostname for valid format.  Does not check if it is on the network.
        /// </summary>
        /// <param name="hostname">The IP hostname.  Can be an IP address string.</param>
        /// <returns>True if the IP hostname is valid.</returns>
        public bool IsValidIPHostname(string hostname)
        {
            // Preset to Failure so an SDK exception yields false; the caller never sees the
            // exception.
            SdiSdkReturnCode result = SdiSdkReturnCode.Failure;
            try
            {
                m_logger.LogInfo("Calling SDI_isValidIPHostname()", LogCat.Eng);
                result = m_sdiSdk.IsValidIPHostname(hostname);
            }
            catch (Exception ex)
            {

                m_logger.LogError("Error on SDI_isValidIPHostname(): " + ex.Message, LogCat.Eng);
            }

            if (result == SdiSdkReturnCode.Success)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks the supplied MAC address for valid format.  Does not check if it is on the network.
        /// </summary>
        /// <param name="macAddress">The MAC address string.</param>
        /// <returns>True if the MAC address is valid.</returns>
        public bool IsValidMACAddress(string macAddress)
        {
            // Preset to Failure so an SDK exception yields false. Only a Success code reports the
            // MAC address as valid.
            SdiSdkReturnCode result = SdiSdkReturnCode.Failure;
            try
            {
                m_logger.LogInfo("Calling SDI_isValidMACAddress()", LogCat.Eng);
                result = m_sdiSdk.IsValidMACAddress(macAddress);
            }
            catch (Exception ex)
            {

                m_logger.LogError("Error on SDI_isValidMACAddress(): " + ex.Message, LogCat.Eng);
            }

            if (result == SdiSdkReturnCode.Success)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This method calls the SDI interface twice to retrieve the device Domain name
        /// </summary>
        /// <param name="discoveredDevice">The Installer_NetworkPrinter object containing the index of the device</param>
        /// <returns>The Installer_NetworkPrinter object with the DomainName property set</returns>
        public Installer_NetworkPrinter RetrieveDomainNameFromDiscoveredDevice(Installer_NetworkPrinter discoveredDevice)
        {
            m_logger.LogInfo("Entry...", LogCat.Eng);
            // The first call passes a null builder together with this 500 size, so only the length
            // it reports in sizeCopied is used afterwards.
            uint bufSize = 500;

            // first call is to retrieve correct buffer size
            uint sizeCopied = 0;
            m_logger.LogInfo("Calling sdisdk.GetIPv4DomainName() (1st call):  " +
                "index = " + discoveredDevice.Index +
                ", psIPv4DomainName = null" +
                ", dBufSize = " + bufSize +
                ", out pdSizeCopied = <uninitialized>",
                LogCat.Util);

            // Initialized to Failure so a throwing first call goes straight to the not-retrieved
            // path at the end.
            SdiSdkReturnCode result = SdiSdkReturnCode.Failure;
            try
            {
                result = m_sdiSdk.GetIPv4DomainName(discoveredDevice.Index, null, bufSize, out sizeCopied);
            }
            catch (Exception ex)
            {

                m_logger.LogError("Error on first call to GetIPv4DomainName(): " + ex.Message, LogCat.Eng);
            }

            // Both Success and NotEnoughCharSpace lead to a second call. The reported length
            // becomes both the builder capacity and the buffer size: a reported 24 gives a
            // 24-capacity builder and bufSize 24.
            if (result == SdiSdkReturnCode.Success || result == SdiSdkReturnCode.NotEnoughCharSpace)
            {
                // second call to get actual data
                bufSize = sizeCopied;
                StringBuilder sb = new StringBuilder((int)(sizeCopied));
                m_logger.LogInfo("Calling sdisdk.GetIPv4DomainName() (2nd call):  " +
                "index = " + discoveredDevice.Index +
                ", psIPv4DomainName = new StringBuilder(" + sizeCopied + ")" +
                ", dBufSize = " + bufSize +
                ", out pdSizeCopied = " + sizeCopied,
                LogCat.Util);

                try
                {
                    result = m_sdiSdk.GetIPv4DomainName(discoveredDevice.Index, sb, bufSize, out sizeCopied);
                }
                catch (Exception ex)
                {

                    m_logger.LogError("Error on second call to GetIPv4DomainName(): " + ex.Message, LogCat.Eng);
                }
                if (result.Equals(SdiSdkReturnCode.Success))
                {
                    discoveredDevice.DomainName = sb.ToString();
                    m_logger.LogInfo("  DomainName retrieved = " + discoveredDevice.DomainName, LogCat.Eng);
                    return discoveredDevice;
                }
            }
            // Every path that does not return above clears DomainName to empty rather than keeping
            // an earlier value. The same object passed in is returned in all cases.
            m_logger.LogInfo("  DomainName not retrieved.  result = " + result, LogCat.Eng);
            discoveredDevice.DomainName = String.Empty;
            return discoveredDevice;
        }

        /// <summary>
        /// Asks the SDK to build an IP print path for a discovered device, then records the host
        /// name or IPv4 address and the port name in m_printerPort. It needs the device's Index
        /// from GetDiscoveredDevices and a running Spooler service.
        /// </summary>
        public ReturnStatusType BuildIPPrintPath(Installer_NetworkPrinter networkDevice)
        {
            m_logger.LogInfo("BuildIPPrintPath called.", LogCat.Eng);

            uint bufSize = 500;
            StringBuilder sb = new StringBuilder((int)(bufSize));
            uint sizeCopied;

            // The service manipulator is given the name "Spooler". If it reports false, the method
            // fails before any SDK call is made.
            bool spoolerIsRestarted = m_serviceManipulator.MakeSureServiceIsRunning("Spooler", 30, 10);
            if (!spoolerIsRestarted)
            {
                m_logger.LogError("Spooler stopped, and can't be restarted.", LogCat.Eng);
                return ReturnStatusType.FinishedFail;
            }

            //recommend and IP port name
            SdiSdkReturnCode result;
            try
            {
                // The recommended port name stays in sb. It is used both for the BuildIPPrintPath
                // call and, on success, as the port's PortName, since sb is not reused in between.
                result = m_sdiSdk.RecommendPortName(networkDevice.Index, sb, bufSize, out sizeCopied);
            }
            catch (Exception ex)
            {
                m_logger.LogError("Error on SDI_recommendPortName(): " + ex.Message, LogCat.Eng);
                return ReturnStatusType.FinishedFail;
            }

            if (result != SdiSdkReturnCode.Success)
            {
                m_logger.LogError("SDI_recommendPortName failed, return code = " + result.ToString(), LogCat.Eng);
                return ReturnStatusType.FinishedFail;
            }

            
            //build the IP print path.
            try
            {
                StringBuilder sbIPAddr = new StringBuilder((int)(bufSize));
                StringBuilder sbHostName = new StringBuilder((int)(bufSize));

                // These four calls only feed log lines. Each overwrites result, which
                // BuildIPPrintPath sets again before it is tested.
                result = m_sdiSdk.GetIPAddress(networkDevice.Index, sbIPAddr, bufSize, out sizeCopied);
                m_logger.LogInfo("GetIPAddress called, return code = " + result.ToString() + ", IP Address = " + sbIPAddr.ToString(), LogCat.Eng);

                result = m_sdiSdk.GetHostName(networkDevice.Index, sbHostName, bufSize, out sizeCopied);
                m_logger.LogInfo("GetHostName called, return code = " + result.ToString() + ", Hostname = " + sbHostName.ToString(), LogCat.Eng);

                result = m_sdiSdk.IsIPAvailable();
                m_logger.LogInfo("IsIPAvailable() called, return code = " + result.ToString() , LogCat.Eng);

                result = m_sdiSdk.IsIPv6Available();
                m_logger.LogInfo("IsIPv6Available() called, return code = " + result.ToString(), LogCat.Eng);



                m_logger.LogInfo("Index = " + networkDevice.Index, LogCat.Eng);
                m_logger.LogInfo("Portname = \"" + sb.ToString() + "\"", LogCat.Eng);

                // Only this call's return code decides success. An exception in any of the five
                // calls in this block returns FinishedFail.
                result = m_sdiSdk.BuildIPPrintPath(networkDevice.Index, sb.ToString());
            }
            catch (Exception ex)
            {
                m_logger.LogError("Error on SDI_buildIPPrintPath(): " + ex.Message, LogCat.Eng);
                return ReturnStatusType.FinishedFail;
            }

            if (result == SdiSdkReturnCode.Success)
            {
                // Reuses any existing port object, including one assigned through
                // CurrentPrinterPort, and overwrites its two fields below.
                if (m_printerPort == null)
                {
                    m_printerPort = new Installer_NetworkPrinterPort();
                }

                //PortName
                if (networkDevice.IPv4Address == null)
                {
                    StringBuilder sbIP = new StringBuilder((int)bufSize);
                    try
                    {
                        result = m_sdiSdk.GetIPAddress(networkDevice.Index, sbIP, bufSize, out sizeCopied);
                    }
                    catch (Exception ex)
                    {
                        m_logger.LogError("Error on SDI_getIPAddress(): " + ex.Message, LogCat.Eng);
                        return ReturnStatusType.FinishedFail;
                    }
                    networkDevice.IPv4Address = sbIP.ToString() == "0.0.0.0" ? "IPv6" : sbIP.ToString();
                }

                // The host name is used when IPv4 is empty or the "IPv6" marker; a missing host
                // name is fetched first. An "IPv6" device with HostName "prn1" gets
                // HostNameOrIPAddress "prn1", while any other IPv4 string is used as is.
                if (networkDevice.IPv4Address == string.Empty || networkDevice.IPv4Address == "IPv6")
                {
                    if (networkDevice.HostName == null)
                    {
                        StringBuilder sbHost = new StringBuilder((int)bufSize);
                        try
                        {
                            result = m_sdiSdk.GetHostName(networkDevice.Index, sbHost, bufSize, out sizeCopied);
                        }
                        catch (Exception ex)
                        {
                            m_logger.LogError("Error on SDI_getHostName(): " + ex.Message, LogCat.Eng);
                            return ReturnStatusType.FinishedFail;
                        }
                        networkDevice.HostName = sbHost.ToString();
                    }
                    m_printerPort.HostNameOrIPAddress = networkDevice.HostName;
                }
                else
                {
                    m_printerPort.HostNameOrIPAddress = networkDevice.IPv4Address;
                }

                // PortName is the name RecommendPortName placed in sb before the print path was
                // built.
                m_printerPort.PortName = sb.ToString();
                m_logger.LogInfo("BuildIPPrintPath succeeded.", LogCat.Eng);
                return ReturnStatusType.FinishedOK;

            }
            else
            {
                // A refused build leaves m_printerPort untouched, so CurrentPrinterPort still
                // returns whatever it held before.
                m_logger.LogInfo("SDI_buildIPPrintPath failed, return code = " + result.ToString(), LogCat.Eng);
                return ReturnStatusType.FinishedFail;
            }
        }

        /// <summary>
        /// Raised when the device discovery status changes.
        /// </summary>
        public event EventHandler StatusEvent;

        /// <summary>
        /// Fires the StatusEvent event.
        /// </summary>
        /// <param name="sender">The event source name.</param>
        /// <param name="statusData">The StatusEventData object.</param>
        private void FireStatusEvent(string sender, StatusEventData statusData)
        {
            // if someone is listening, prepare and dispatch the event
            EventHandler handler = StatusEvent;
            // The delegate was copied to a local before this null check, so a handler removed
            // between the check and the call does not leave a null to invoke. Handlers run
            // synchronously on the thread that runs the callback.
            if (handler != null)
            {
                m_logger.LogInfo("Firing StatusEvent event, percent complete = " + statusData.CurrentStep.ToString(), LogCat.Event);
                handler(sender, statusData);
            }
        }

        /// <summary>
        /// Fires the Network D.D. Complete event.
        /// </summary>
        /// <param name="sender">The event source name.</param>
        /// <param name="networkDeviceDiscoveryData">The CompletionEventData object.</param>
        private void FireNetworkDeviceDiscoveryCompleteEvent(string sender, CompletionEventData networkDeviceDiscoveryData)
        {
            // if someone is listening, prepare and dispatch the event
            EventHandler handler = NetworkDeviceDiscoveryComplete;
            // With no subscribers, completion is silently dropped. That includes the FinishedFail
            // notice that StartDeviceDiscovery raises for a refused start.
            if (handler != null)
            {
                m_logger.LogInfo("Firing NetworkDeviceDiscoveryComplete event", LogCat.Event);
                // Raised with FinishedOK from the callback at 100 and with FinishedFail from a
                // refused start. Listeners have to check the status in the data rather than treat
                // the event as success.
                handler(sender, networkDeviceDiscoveryData);
            }
        }

        /// <summary>
        /// Raised when network device discovery completes.
        /// </summary>
        public event EventHandler NetworkDeviceDiscoveryComplete;

    }
}
