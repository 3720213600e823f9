using System;
using System.Text;
using System.Linq;
using System.Runtime.InteropServices;
using IXVEVO.CommonTypes.CSI;
namespace IXVEVO.ConnectManager.CSI
{
    /// <summary>
    /// Callback invoked by the SDK to report discovery progress.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool Callback(uint progress, IntPtr pPrivateData, [MarshalAs(UnmanagedType.U1)] bool done);

    /// <summary>
    /// This enumeration specifies the return codes of the SDI SDK methods.
    /// </summary>
    public enum SdiSdkReturnCode
    {
        /// <summary>
        /// Success is zero, so it is also default(SdiSdkReturnCode): a field or out variable that
        /// was never assigned already reads as Success. Test against Success only after a call has
        /// actually set the value. Every member is numbered explicitly, so each number keeps one
        /// fixed meaning; reordering or inserting members would change what a value already stored
        /// or logged as a number stands for. Add new codes after the last one.
        /// </summary>
        Success = 0,
        /// <summary>
        /// Failure (1) and GeneralError (3) are separate codes, so a check for one of them does not
        /// catch the other.
        /// </summary>
        Failure = 1,
        SyntaxError = 2,
        GeneralError = 3,
        NetworkError = 4,
        /// <summary>
        /// Every method that takes a deviceIndex can report this code. GetNumDiscoveredDevices
        /// gives the count that bounds the index. ClearDiscoveredDevices, a new discovery or
        /// RestoreDiscoveredDevices changes the device list, so an index taken before one of those
        /// calls may no longer refer to the same device.
        /// </summary>
        InvalidIndex = 5,
        /// <summary>
        /// SaveDiscoveredDevices and RestoreDiscoveredDevices are the members that take a file
        /// name.
        /// </summary>
        InvalidFilePath = 6,
        InvalidLanguage = 7,
        /// <summary>
        /// The discovery methods all take a modelFilter string, and the engine's
        /// StartDeviceDiscovery documents that its search string filters discovery by model name.
        /// </summary>
        InvalidFilter = 8,
        InvalidPrintPath = 9,
        /// <summary>
        /// The community name and the password are separate checks with separate codes.
        /// ValidateJetDirectPassword takes the community name as well, so both values take part in
        /// a password check, and ConfigureTCPIP takes both of them too.
        /// </summary>
        InvalidJetdirectCommunityName = 10,
        InvalidJetdirectPassword = 11,
        /// <summary>
        /// This is a return code. AddressSourceNotConfigured is a different value, reported through
        /// the out parameter of GetIPAddressSource, and the two should not be compared with each
        /// other.
        /// </summary>
        NotConfiguredIP = 12,
        NotConfiguredIPX = 13,
        NotConfiguredBindery = 14,
        NotConfiguredNDS = 15,
        NotLoggedIn = 16,
        /// <summary>
        /// The string getters take a StringBuilder together with a separate bufSize and report
        /// sizeCopied. bufSize should not be larger than the capacity of the StringBuilder that is
        /// passed in. When this code comes back, retry with a larger buffer rather than reading the
        /// partial contents.
        /// </summary>
        NotEnoughCharSpace = 17,
        /// <summary>
        /// Discovery is a running state inside the SDK. StartDiscoveringDevices or one of the
        /// Discover methods begins it, and StopDiscoveringDevices ends it. DiscoveryInProgress and
        /// NoDiscoveryInProgress describe that state, so callers that start or stop discovery
        /// should handle them apart from general failures. The engine's StartDeviceDiscovery lists
        /// eDeviceDiscoveryInProgress among its results.
        /// </summary>
        DiscoveryInProgress = 18,
        NoDiscoveryInProgress = 19,
        /// <summary>
        /// BuildIPPrintPath needs a discovered device index, while BuildBlindIPPrintPath needs only
        /// the addresses and names the caller already knows. Per the interface, either call makes
        /// the print path available for retrieval afterwards, so a path should be read only after a
        /// build has returned Success.
        /// </summary>
        NoPrintPathFound = 20,
        BinderyNotSupported = 21,
        NDSNotSupported = 22,
        IPXNotSupported = 23,
        /// <summary>
        /// IsIPAvailable and IsIPv6Available return this enum instead of a bool. Per the interface,
        /// losing one address family does not rule out getting device information through the
        /// other, so one of these codes alone does not mean discovery cannot proceed.
        /// </summary>
        IPNotSupported = 24,
        NDSIllegalContext = 25,
        NDSDuplicateObject = 26,
        NDSInsufficientRights = 27,
        PortMonitorError = 28,
        /// <summary>
        /// RecommendPortName proposes a name, ValidatePortName and IsValidPortName check one, and
        /// BuildIPPrintPath takes the chosen name. A recommended name is not known to be free until
        /// it has been validated.
        /// </summary>
        DuplicatePortName = 29,
        FunctionNotSupported = 30,
        /// <summary>
        /// IsValidIPAddress, IsValidIPv6Address, IsValidIPHostname and IsValidMACAddress on this
        /// interface return a code. The same-named members of INetworkConnectEngine return bool, so
        /// the specific code does not reach callers of those members through the return value.
        /// </summary>
        InvalidIP = 31,
        InvalidTicket = 32,
        /// <summary>
        /// When GetIPv6Addresses succeeds, it returns its addresses in one string separated by
        /// semicolons, and the interface gives an empty string for a device without IPv6. A caller
        /// should handle both an empty list and this code. Casting an integer outside 0 to 33 to
        /// this enum does not throw: the value is kept as it is, Enum.IsDefined returns false for
        /// it, and ToString prints only the number.
        /// </summary>
        NoV6Addresses = 33
    }

    /// <summary>
    ///  This enumeration specifies constants for the SDI SDK methods.
    /// </summary>
    public enum SdiSdkConstants
    {
        /// <summary>
        /// This defines the constant for the number of discovery attempts.
        /// </summary>
        NumberDiscoveryAttempts = 1,

        /// <summary>
        /// This defines the constant for the Attempt Type None (0). Do Discovery
        /// only, no Preferred Address Probing.
        /// </summary>
        DiscoveryTypeNone = 0x00,

        /// <summary>
        /// This defines the constant for the Attempt Type All (7). Do Discovery
        /// and a Combined Preferred Address Probing (PAP), Always Probing.
        /// </summary>
        DiscoveryTypeAll = 0x07,

        /// <summary>
        /// This defines the constant for the default hop count on SLP discovery
        /// packets sent to the printer. This constant is applicable only for Windows Vista
        /// platforms or earlier versions.
        /// </summary>
        DefaultSLPHops = 4,

        /// <summary>
        /// This defines the constant for the default hop count on SLPv6 discovery 
        /// packets sent to the printer.
        /// </summary>
        DefaultWSD6Hops = 32
    }

    /// <summary>
    /// This enumeration provides values to identify the origin of the IP Address that
    /// the printer obtained.  The printer may have been assigned an IP Address from
    /// various sources including DHCP, APIPA, Static configuration, etc.
    /// </summary>
    public enum SdiSdkAddressSource
    {
        /// <summary>
        /// This value indicates the IP Address for the printer was created from a
        /// default local master list of IP Addresses and not through any of another means.
        /// </summary>
        AddressSourceDefault = 0,

        /// <summary>
        /// This value indicates the IP Address for the printer was obtained through the
        /// DHCP protocol.
        /// </summary>
        AddressSourceDHCP = 1,

        /// <summary>
        /// This value indicates the IP Address for the printer was obtained through the
        /// BOOTP protocol.
        /// </summary>
        AddressSourceBOOTP = 2,

        /// <summary>
        /// This value indicates the IP Address for the printer was created from a
        /// system provided APIPA list of IP Addresses and not through any of the other means.
        /// </summary>
        AddressSourceAPIPA = 3,

        /// <summary>
        /// This value indicated the IP Address for the printer was statically assigned
        /// and not through any of the other means.  A storage location on the device
        /// contains the IP address.
        /// </summary>
        AddressSourceStatic = 4,

        /// <summary>
        /// This value indicates the IP Address for the printer was obtained through the
        /// RARP protocol.
        /// </summary>
        AddressSourceRARP = 5,

        /// <summary>
        /// This value indicates an IP Address has not been obtained through any of the other means.
        /// </summary>
        AddressSourceNotConfigured = 6
    }

    /// <summary>
    /// This is the ISdiSdk interface definition. This interface defines methods for interacting with the 
    /// legacy ADE SDK.
    /// </summary>
    public interface ISdiSdk
    {
        /// <summary>
        /// This method sets the SDK logging level.
        /// </summary>
        SdiSdkReturnCode SetLoggingLevel(SdiSdkLoggingLevel loggingLevel);

        /// <summary>
        /// This method configures the SDK. (Required - Obtains exceptions for firewall applications so Bonjour
        /// UDP port communications can happen)
        /// </summary>
        SdiSdkReturnCode Startup(bool openFwApplicationException);
        
        /// <summary>
        /// This method cleans up the SDK. (Required - If the openFwApplicationException
        /// argument was TRUE on the Startup call, pass TRUE to this method also, so those 
        /// exceptions can be removed. Otherwise, pass FALSE)
        /// </summary>
        SdiSdkReturnCode Shutdown(bool closeFwApplicationException);

        /// <summary>
        /// This method tells whether the OS supports IPv4.
        /// If not, we can still get some device information if we use IPv6.
        /// </summary>
        /// <returns></returns>
        SdiSdkReturnCode IsIPAvailable();

        /// <summary>
        /// This method tells whether the OS supports IPv6.
        /// If not, we can still get some device information if we use IPv4.
        /// </summary>
        /// <returns></returns>
        SdiSdkReturnCode IsIPv6Available();

        /// <summary>
        /// This method tells whether there is some sort of firewall application detected on the OS.
        /// The presence of a firewall application could hamper device discovery and IP port creation.
        /// If the application is detected, then we cannot run the wizard. If not, we can proceed.
        /// </summary>
        /// <returns></returns>
        SdiSdkReturnCode FirewallIsEnabled();

        /// <summary>
        /// This method clears the devices that were found in a previous discovery from the current device list.
        /// </summary>
        /// <returns></returns>
        SdiSdkReturnCode ClearDiscoveredDevices();

        /// <summary>
        /// Performs a discovery of the device by GUID.
        /// </summary>
        SdiSdkReturnCode DiscoverGUID(
            string guid,
            string modelFilter,
            Callback discoveryCallback,
            IntPtr privateData);

        /// <summary>
        /// Performs a discovery of the device by hostname.
        /// </summary>
        SdiSdkReturnCode DiscoverHostName(
            string hostname,
            string modelFilter,
            Callback discoveryCallback,
            IntPtr privateData);

        /// <summary>
        /// Performs a discovery of the device by IP address.
        /// </summary>
        SdiSdkReturnCode DiscoverIP(
            string address,
            string modelFilter,
            Callback discoveryCallback,
            IntPtr privateData);

        /// <summary>
        /// Performs a discovery of the device by MAC address.
        /// </summary>
        SdiSdkReturnCode DiscoverMAC(
            string address,
            string modelFilter,
            Callback discoveryCallback,
            IntPtr privateData);

        /// <summary>
        /// Starts the device discovery process.
        /// </summary>
        SdiSdkReturnCode StartDiscoveringDevices(
            string modelFilter,
            Callback discoveryCallback,
            IntPtr privateData,
            uint uiDiscoveryAttempts,
            uint uiDiscoveryType,
            int slpHopCount,
            int wsdHopCount);

        /// <summary>
        /// This method returns whether the discovery packets have been processed or not.
        /// This method is required in order to quickly capture the event that a result
        /// packet has been processed in order to speed up the discovery process;
        /// otherwise, the wait time has to be set to a constant in the discovery process. 
        /// </summary>
        /// <param name="mseconds">The number of milliseconds in which this method must
        /// become true in order to stop the discovery process.</param>
        /// <returns></returns>
        bool IsDiscoveryDone(int mseconds);

        /// <summary>
        /// Stops the device discovery process.
        /// </summary>
        SdiSdkReturnCode StopDiscoveringDevices();

        /// <summary>
        /// Returns the number of discovered devices.
        /// </summary>
        SdiSdkReturnCode GetNumDiscoveredDevices(out int numDevices);

        /// <summary>
        /// Saves discovered device information to a file.
        /// </summary>
        SdiSdkReturnCode SaveDiscoveredDevices(string filename, int deviceIndex);

        /// <summary>
        /// Restores discovered device information from a file.
        /// </summary>
        SdiSdkReturnCode RestoreDiscoveredDevices(string filename);

        /// <summary>
        /// Returns the device ID for the device at the specified index.
        /// </summary>
        SdiSdkReturnCode GetDeviceID(
            int deviceIndex,
            StringBuilder deviceID,
            uint bufSize,
            out uint sizeCopied);

        /// <summary>
        /// Returns the guid for the device at the specified index.
        /// </summary>
        SdiSdkReturnCode GetGUID(
            int deviceIndex,
            StringBuilder guid,
            uint bufSize,
            out uint sizeCopied);

        /// <summary>
        /// Returns the hostname for the device at the specified index.
        /// </summary>
        SdiSdkReturnCode GetHostName(
            int deviceIndex,
            StringBuilder hostName,
            uint bufSize,
            out uint sizeCopied);

        /// <summary>
        /// This method gets the IPv4 DNS Configured domain name from
        /// the selected device index.  If device does not
        /// support IPv4, empty string is returned
        /// </summary>
        /// <param name="deviceIndex">The index of the selected device.</param>
        SdiSdkReturnCode GetIPv4DomainName(int deviceIndex,
            StringBuilder psIPv4DomainName, uint dBufSize,
                out uint pdSizeCopied);

        /// <summary>
        /// This method gets the IPv6 DNS Configured domain name from
        /// the selected device index.  If device does not
        /// support IPv6, empty string is returned
        /// </summary>
        /// <param name="deviceIndex">The index of the selected device.</param>
        SdiSdkReturnCode GetIPv6DomainName(int deviceIndex,
            StringBuilder psIPv6DomainName, uint dBufSize,
                out uint pdSizeCopied);

        /// <summary>
        /// This method gets the best IP Address to use for printing and management
        /// from the selected device index.  If both an IPv6 and IPv4 address are
        /// available, an IPv6 address is sent in this parameter.
        /// </summary>
        /// <param name="deviceIndex">The index of the selected device.</param>
        SdiSdkReturnCode GetPreferredAddress(int deviceIndex,
            StringBuilder psAddress, uint dBufSize,
                out uint pdSizeCopied, out bool addressIsIPv4);

        /// <summary>
        /// This method gets the IPv6 Addresses for the selected device index.  If
        /// the device does not support IPv6, ipv6AddressList is specified as empty
        /// string.
        /// Multiple addresses can be returned.  The addresses are placed into a linked
        /// list in ipv6AddressList, with a semicolon separating multiple address.
        /// </summary>
        /// <param name="deviceIndex">The index of the selected device.</param>
        SdiSdkReturnCode GetIPv6Addresses(int deviceIndex,
            StringBuilder ipv6AddressList, uint bufSize, out uint numAddresses,
                out uint sizeCopied);

        /// <summary>
        /// Returns the IP address for the device at the specified index.
        /// </summary>
        SdiSdkReturnCode GetIPAddress(
            int deviceIndex,
            StringBuilder ipAddress,
            uint bufSize,
            out uint sizeCopied);

        /// <summary>
        /// This method returns source return for an IP address for the device at the
        /// specified index.  The value details the mode of configuration for the
        /// device.
        /// </summary>
        SdiSdkReturnCode GetIPAddressSource(
            int deviceIndex,
            out SdiSdkAddressSource addressSource);
        
        /// <summary>
        /// Returns the IP gateway for the device at the specified index.
        /// </summary>
        SdiSdkReturnCode GetIPDefaultGateway(
            int deviceIndex,
            StringBuilder psIPGateway, 
            uint dBufSize,
                out uint pdSizeCopied);

        /// <summary>
        /// Returns the subnet mask for the device at the specified index.
        /// </summary>
        SdiSdkReturnCode GetIPSubnetMask(
            int deviceIndex,
            StringBuilder psIPSubnetMask,
            uint dBufSize,
            out uint pdSizeCopied);

        /// <summary>
        /// Returns the discovery type for the device at the specified index.
        /// </summary>
        SdiSdkReturnCode GetDiscoveryType(
            int deviceIndex,
            out uint discoveryType);

        /// <summary>
        /// Returns the scope type for the device at the specified index.
        /// </summary>
        SdiSdkReturnCode GetScopeType(
            int deviceIndex,
            out uint scopeType);

        /// <summary>
        /// This method deprecated, use GetNumJetDirectPorts 
        /// and GetJetDirectPort instead. The port number for the device at the specified index.
        /// </summary>
        SdiSdkReturnCode GetJetDirectPort(
            int deviceIndex,
            out int portNumber);

        /// <summary>
        /// Returns the MAC address for the device at the specified index.
        /// </summary>
        SdiSdkReturnCode GetMACAddress(
            int deviceIndex,
            StringBuilder macAddress,
            uint bufSize,
            out uint sizeCopied);

        /// <summary>
        /// Returns the manufacturer name for the device at the specified index.
        /// </summary>
        SdiSdkReturnCode GetManufacturer(
            int deviceIndex,
            StringBuilder manufacturer,
            uint bufSize,
            out uint sizeCopied);

        /// <summary>
        /// Returns the model name for the device at the specified index.
        /// </summary>
        SdiSdkReturnCode GetModelName(
            int deviceIndex,
            StringBuilder modelName,
            uint bufSize,
            out uint sizeCopied);

        /// <summary>
        /// This method gets the number of jet direct ports available for the
        /// selected device.
        /// </summary>
        /// <param name="deviceIndex">The index of the selected device.</param>
        SdiSdkReturnCode GetNumJetDirectPorts(int deviceIndex,
            out int numPorts);

        /// <summary>
        /// Returns the Jetdirect model number for the device at the specified index.
        /// </summary>
        /// <param name="deviceIndex">The index of the selected device.</param>
        SdiSdkReturnCode GetJetdirectModelNumber(
            int deviceIndex,
            StringBuilder modelNumber,
            uint bufSize,
            out uint sizeCopied);

        /// <summary>
        /// Returns the device model number from the embedded web server for the device at the specified index.
        /// </summary>
        /// <param name="deviceIndex">The index of the selected device.</param>
        SdiSdkReturnCode GetPMLDeviceModelNumber(
            int deviceIndex,
            StringBuilder modelNumber,
            uint bufSize,
            out uint sizeCopied);

        /// <summary>
        /// Asks the device if it has a Jetdirect community name (not the password) already set.
        /// </summary>
        /// <param name="deviceIndex">The index of the selected device.</param>
        SdiSdkReturnCode IsSetJetDirectCommunityName(int deviceIndex);

        /// <summary>
        /// Asks device if it has a Jetdirect password already set.
        /// </summary>
        /// <param name="deviceIndex">The index of the selected device.</param>
        SdiSdkReturnCode IsSetJetDirectPassword(int deviceIndex);

        /// <summary>
        /// Generates a port name that literally matches the IP Address in case since
        /// upper-case cannot be retrieved from all sources (e.g. DHCP source).  If the
        /// printer is discovered in IPv6 mode only, an access IPv6 address is sent in
        /// the portName.
        /// </summary>
        /// <param name="deviceIndex">The index of the selected device.</param>
        SdiSdkReturnCode RecommendPortName(int deviceIndex,
            StringBuilder portName, uint bufSize, out uint sizeCopied);

        /// <summary>
        /// Validates the Jetdirect community name for the device at the specified index.
        /// </summary>
        /// <param name="deviceIndex">The index of the selected device.</param>
        SdiSdkReturnCode ValidateJetDirectCommunityName(
            int deviceIndex, 
            string communityName);

        /// <summary>
        /// Validates the Jetdirect password for the device at the specified index.
        /// </summary>
        /// <param name="deviceIndex">The index of the selected device.</param>
        SdiSdkReturnCode ValidateJetDirectPassword(
            int deviceIndex, 
            string password,
            string jdCommunityName);

        /// <summary>
        /// Validates the specified port name.
        /// </summary>
        SdiSdkReturnCode ValidatePortName(string portname);

        /// <summary>
        /// Validates the IP address specified by the ipAddress parameter.
        /// </summary>
        SdiSdkReturnCode IsValidIPAddress(string ipAddress);

        /// <summary>
        /// Validates the IPv6 address specified by the ipv6Address parameter.
        /// </summary>
        SdiSdkReturnCode IsValidIPv6Address(string ipv6Address);

        /// <summary>
        /// Validates the IP hostname specified by the hostname parameter.
        /// </summary>
        SdiSdkReturnCode IsValidIPHostname(string hostname);

        /// <summary>
        /// Validates the Jetdirect community name specified by the communityName parameter.
        /// </summary>
        /// <param name="communityName">The community name to validate.</param>
        SdiSdkReturnCode IsValidJetDirectCommunityName(string communityName);

        /// <summary>
        /// Validates the Jetdirect password specified by the password parameter.
        /// </summary>
        /// <param name="password">The password to validate.</param>
        SdiSdkReturnCode IsValidJetDirectPassword(string password);

        /// <summary>
        /// Validates the mac address specified by the macAddress parameter.
        /// </summary>
        SdiSdkReturnCode IsValidMACAddress(string macAddress);

        /// <summary>
        /// Validates the print path specified by the portname parameter.
        /// </summary>
        /// <param name="portname">The print path to validate.</param>
        SdiSdkReturnCode IsValidPortName(string portname);

        /// <summary>
        /// Validates the IP subnet mask specified by the subnetMask parameter.
        /// </summary>
        SdiSdkReturnCode IsValidSubnetMask(string subnetMask);

        /// <summary>
        /// This method indicates to the printer that it can begin the auto IP
        /// addressing negotiation between the printer and the computer.
        /// </summary>
        /// <param name="deviceIndex">The index of the selected device.</param>
        SdiSdkReturnCode SetDeviceToAutoIP(int deviceIndex);

        /// <summary>
        /// Configures the TCP/IP parameters for the device at the specified index.
        /// </summary>
        SdiSdkReturnCode ConfigureTCPIP(int deviceIndex,
                                              string ipaddress,
                                              string subnet,
                                              string gateway,
                                              string jdCommunityName,
                                              string jdPassword);

        /// <summary>
        /// Builds the TCP/IP printpath.
        /// </summary>
        /// <param name="deviceIndex">The index of the selected device.</param>
        /// <param name="portName">The port name to use for the path.</param>
        SdiSdkReturnCode BuildIPPrintPath(int deviceIndex, string portName);

        /// <summary>
        /// This method is used for the blind print path use case.  This method bypasses
        /// the SLP or WS-Discovery protocol and directly contacts the printer with the specific protocol.
        /// This method is used only when caller SW has specific knowledge of the network address,
        /// whether it is by network address, model name, name, or guid.  For that reason, one or more
        /// parameters these will need to be provided.  All returned information is stored internally
        /// for retrieval through the remainder of the API methods.
        /// The IPPrintPath will then be available for retrieval using the appropriate calls.
        /// </summary>
        SdiSdkReturnCode BuildBlindIPPrintPath(string ipAddress, 
            string guid, string macAddress, int portNumber, string portName,
            string hostName, string ipv4DomainName, string ipv6DomainName,
            string ipv6AddressList);
    }
}
