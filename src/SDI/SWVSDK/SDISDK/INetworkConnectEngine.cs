using System;
using System.Collections.Generic;
using IXVEVO.ConnectManager.CSI;
using IXVEVO.CommonTypes.CSI;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace IXVEVO.ConnectManager.CSI
{
    /// <summary>
    /// Interface that defines common methods for performing network discovery and setting up IP Ports.
    /// </summary>
    public interface INetworkConnectEngine
    {
        #region Properties

        /// <summary>
        /// This property gets whether a firewall application is enabled on the operating system.
        /// </summary>
        bool IsFireWallEnabled { get; }

        /// <summary>
        /// This property gets whether the operating system supports IPv4.
        /// </summary>
        bool IsIPv4Available { get; }

        /// <summary>
        /// This property gets whether the operating system supports IPv6.
        /// </summary>
        bool IsIPv6Available { get; }

        /// <summary>
        /// This property gets whether the discovery packets have been processed or not.
        /// </summary>
        bool IsDeviceDiscoveryDone { get; }

        /// <summary>
        /// This property gets the percent discovery complete.
        /// </summary>
        int DeviceDiscoveryPercentComplete { get; }

        /// <summary>
        /// This property is used to set or retrieve the current printer port information.
        /// </summary>
        IXVEVO.CommonTools.CSI.Installer_NetworkPrinterPort CurrentPrinterPort { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// This method sets the logging level of the SDI SDK.  Passing in None, disables SDK logging
        /// </summary>
        /// <param name="loggingLevel">Sdk Logging Level</param>
        /// <returns>eok/eFail</returns>
        ReturnStatusType SdiSdkSetLoggingLevel(SdiSdkLoggingLevel loggingLevel);

        /// <summary>
        /// SDI SDK startup
        /// </summary>
        /// <param name="openFwApplicationException">True if the firewall has been enabled.</param>
        /// <returns>eok/eFail/eFirewallEnabledError</returns>
        ReturnStatusType SdiSdkStartup(bool openFwApplicationException);

        /// <summary>
        /// SDI SDK shut down
        /// </summary>
        /// <param name="closeFwApplicationException">True if the firewall was enabled at startup up.</param>
        /// <returns>eok/eFail</returns>
        ReturnStatusType SdiSdkShutdown(bool closeFwApplicationException);

        /// <summary>
        /// Starts off the background thread to listen for network devices. Currently searchString is used to 
        /// filter device discovery, by model name. 
        /// </summary>
        /// <param name="searchString"></param>
        /// <param name="discoveryType"></param>
        /// <returns>eok/eDeviceDiscoveryInProgress/eFail</returns>
        ReturnStatusType StartDeviceDiscovery(string searchString, string inputString, DeviceDiscoveryType discoveryType);

        /// <summary>
        /// Stops network device discovery.
        /// </summary>
        /// <returns>eok/eFail</returns>
        ReturnStatusType StopDeviceDiscovery();

        /// <summary>
        /// Gets the list of devices discovered.
        /// </summary>
        /// <returns>list of devices</returns>
        List<IXVEVO.CommonTools.CSI.Installer_NetworkPrinter> GetDiscoveredDevices();

        /// <summary>
        /// Discovers the secondary network interfaces of the device, and places the info into this class's CurrentNetworkDevice object.
        /// </summary>
        /// <param name="networkDevice">The device whose interfaces to check for.</param>
        /// <returns>eok if all went OK.  Other otherwise</returns>
        ReturnStatusType GetIPv6Addresses(IXVEVO.CommonTools.CSI.Installer_NetworkPrinter networkDevice);

        /// <summary>
        /// See if an IP address is valid.
        /// </summary>
        /// <param name="ipAddress">The IP address to validate.</param>
        /// <returns>true if it's valid.</returns>
        bool IsValidIPAddress(string ipAddress);

        /// <summary>
        /// Validates the IPv6 address specified by the ipv6Address parameter.
        /// </summary>
        /// <param name="ipv6Address">The ipv6Address to validate.</param>
        bool IsValidIPv6Address(string ipv6Address);

        /// <summary>
        /// Is this a valid hostname?
        /// </summary>
        /// <param name="hostname">The host name to validate.></param>
        /// <returns>True if the host name is valid.</returns>
        bool IsValidIPHostname(string hostname);

        /// <summary>
        /// See if macAddress is a valid MAC address.
        /// </summary>
        /// <param name="macAddress">The mac address to validate.</param>
        /// <returns>true if it's valid.</returns>
        bool IsValidMACAddress(string macAddress);

        /// <summary>
        /// This method uses the SDI SDK to extract the domain name from Bonjour.  Bonjour does not use its own DNS by default
        /// for multi-cast dns records, only for unicast dns records.
        /// </summary>
        /// <param name="discoveredDevice">The device whose domain name we're looking up</param>
        /// <returns>device that has its domain name set</returns>
        IXVEVO.CommonTools.CSI.Installer_NetworkPrinter RetrieveDomainNameFromDiscoveredDevice(IXVEVO.CommonTools.CSI.Installer_NetworkPrinter discoveredDevice);
        
        /// <summary>
        /// Builds the IP Print Path for the specified print path port number.
        /// notified that this method is executing on a separate thread than
        /// the thread on which the query was made.
        /// </summary>
        /// <param name="networkDevice">Device we want to use to build the IP print path</param>
        /// <returns>eok/eFail</returns>
        ReturnStatusType BuildIPPrintPath(IXVEVO.CommonTools.CSI.Installer_NetworkPrinter networkDevice);

        #endregion

        #region Events

        /// <summary>
        /// Registered Event handler
        /// </summary>
        event System.EventHandler StatusEvent;

        /// <summary>
        /// Event to notify registered controls/apps that a device has been discovered on the network.
        /// </summary>
        event System.EventHandler NetworkDeviceDiscoveryComplete;

        #endregion
    }
}
