/*
 * Exposes the exports of the native sdisdk.dll library to managed code through the ISdiSdk
 * interface. Each ISdiSdk method hands its arguments unchanged to the matching extern declaration
 * and returns the native result as is. The one exception is GetIPv6Addresses, which also blanks
 * the returned list when the native side reports zero addresses. Because the class is a
 * ContextBoundObject marked SynchronizationAttribute.REQUIRED, each instance sits in a
 * synchronization domain, so calls from several threads into the same object run one at a time
 * instead of entering the native library together. Apart from the logger, the object keeps no
 * state; discovered devices and their data stay on the native side between calls.
 */
using System;
using System.Text;

using IXVEVO.CommonTools.CSI;
using IXVEVO.CommonTypes.CSI;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Contexts;

namespace IXVEVO.ConnectManager.CSI
{
    /// <summary>
    /// Sdi Sdk Marshaller Class
    /// </summary>
    [SynchronizationAttribute(SynchronizationAttribute.REQUIRED)]
    public class SdiSdkMarshaller : System.ContextBoundObject, ISdiSdk
    {
        #region constants
        /// <summary>
        /// Plain int, while SetLoggingLevel takes an SdiSdkLoggingLevel, so passing this value
        /// there needs a cast to that enum.
        /// </summary>
        private const int DefaultLoggingLevel = 1;
        /// <summary>
        /// A bare file name with no directory part, like PortmonInfFilename and OptionsFilename
        /// below, so where the file lands depends on the path it is combined with.
        /// </summary>
        private const string LogFilename = @"hpjsilog.txt";
        private const string PortmonInfFilename = @"hpjsipm.inf";

        /// <summary>
        /// A negative value, so it cannot match any non-negative Int32 deviceIndex that the
        /// per-device calls below receive.
        /// </summary>
        private const Int32 AllDevices = -1;
        /// <summary>
        /// A mask with the first 16 bits set, the same as a /16 prefix length.
        /// </summary>
        private const string AutoIPSubnet = "255.255.0.0";

        private const string DisableFiltering = "DisableFiltering";

        /// <summary>
        /// Public const, so its value is copied into calling assemblies when they compile; changing
        /// it here takes effect there only after they are rebuilt.
        /// </summary>
        public const int NumberDiscoveryAttempts = 1;

        /// <summary>
        /// Each of these three values is a separate single bit, so OR-ing them gives a combination
        /// from which every flag can still be read, e.g. SLP | WSD4 = 1 | 4 = 5.
        /// </summary>
        private const int DiscoveryTypeSLP = 1;
        private const int DiscoveryTypeWSD6 = 2;
        private const int DiscoveryTypeWSD4 = 4;

        /// <summary>
        /// All (3) equals LinkLocal | SiteLocal (1 | 2), and None (0) has no bits set.
        /// </summary>
        private const int DiscoveryScopeWSD6None = 0;
        private const int DiscoveryScopeWSD6LinkLocal = 1;
        private const int DiscoveryScopeWSD6SiteLocal = 2;
        private const int DiscoveryScopeWSD6All = 3;

        /// <summary>
        /// Hop-count bounds for the Int32 hop arguments; StartDiscoveringDevices forwards
        /// slpHopCount and wsdHopCount without checking them against these bounds.
        /// </summary>
        private const Int32 MinimumSLPHops = 0;
        private const Int32 MaximumSLPHops = 15;

        private const Int32 MinimumWSD6Hops = 0;
        private const Int32 MaximumWSD6Hops = 255;

        /// <summary>
        /// DefaultWSD4Hops (4) lies inside the 0 to 15 span set by these two bounds.
        /// </summary>
        private const Int32 MinimumWSD4Hops = 0;
        private const Int32 MaximumWSD4Hops = 15;
        private const Int32 DefaultWSD4Hops = 4;

        private const string OptionsFilename = "sdisdk.xml";
        #endregion

        #region variables
        /// <summary>
        /// Set once by the constructor and readonly after that, so the same logger stays with the
        /// object for its whole lifetime.
        /// </summary>
        readonly private ILogger m_logger;
        #endregion

        #region NativeMethods
        /// <summary>
        /// The enum argument is marshalled as its underlying integer value. With CharSet.Ansi,
        /// every string marshalled in this region passes through the system ANSI code page, so
        /// characters outside that code page cannot reach the DLL unchanged.
        /// </summary>
        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_setLoggingLevel(SdiSdkLoggingLevel loggingLevel);

        /// <summary>
        /// U1 marshals the bool as a single byte; without it, the default bool marshalling would
        /// send a four-byte Win32 BOOL, which a one-byte native parameter would misread.
        /// </summary>
        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_startup([MarshalAs(UnmanagedType.U1)]bool openFwApplicationException);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_shutdown([MarshalAs(UnmanagedType.U1)]bool closeFwApplicationException);

        /// <summary>
        /// Yes-or-no questions like this one come back as an SdiSdkReturnCode rather than a bool,
        /// so callers have to compare the result with the enum's members.
        /// </summary>
        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_isIPAvailable();

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_isIPv6Available();

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_FirewallIsEnabled();

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_clearDiscoveredDevices();

        /// <summary>
        /// The Callback delegate becomes a native function pointer that stays valid only while the
        /// delegate object is reachable, so the caller must keep a reference to it for as long as
        /// the DLL may call it. privateData is handed over as a raw pointer and is not interpreted
        /// on the managed side.
        /// </summary>
        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_discoverGUID(
            [MarshalAs(UnmanagedType.LPStr)]string guid,
            [MarshalAs(UnmanagedType.LPStr)]string modelFilter,
            Callback discoveryCallback,
            IntPtr privateData);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_discoverHostName(
            [MarshalAs(UnmanagedType.LPStr)]string hostname,
            [MarshalAs(UnmanagedType.LPStr)]string modelFilter,
            Callback discoveryCallback,
            IntPtr privateData);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_discoverIP(
            [MarshalAs(UnmanagedType.LPStr)]string address,
            [MarshalAs(UnmanagedType.LPStr)]string modelFilter,
            Callback discoveryCallback,
            IntPtr privateData);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_discoverMAC(
            [MarshalAs(UnmanagedType.LPStr)]string address,
            [MarshalAs(UnmanagedType.LPStr)]string modelFilter,
            Callback discoveryCallback,
            IntPtr privateData);

        /// <summary>
        /// The delegate-lifetime rule for discoveryCallback applies here too. The unsigned attempt
        /// count and type flags travel as uint, and the two hop counts as signed Int32.
        /// </summary>
        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_startDiscoveringDevices(
            [MarshalAs(UnmanagedType.LPStr)]string modelFilter,
            Callback discoveryCallback,
            IntPtr privateData,
            uint uiDiscoveryAttempts,
            uint uiDiscoveryType,
            Int32 slpHopCount,
            Int32 wsdHopCount);

        /// <summary>
        /// The return value is also marshalled as one byte (U1). The call blocks for as long as the
        /// native function does, and while it blocks, the synchronization domain makes other calls
        /// into the same instance wait.
        /// </summary>
        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern private bool SDI_isDiscoveryDone(int mseconds);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_stopDiscoveringDevices();

        /// <summary>
        /// The out int is filled by the native side; the wrapper does not compare this count with
        /// the indexes that callers pass to the getters.
        /// </summary>
        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_getNumDiscoveredDevices(
            out int numDevices );

        /// <summary>
        /// Filename is converted to a null-terminated ANSI string; a null string reaches the DLL as
        /// a null pointer.
        /// </summary>
        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_saveDiscoveredDevices(
            [MarshalAs(UnmanagedType.LPStr)]string filename,
            int deviceIndex );

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_restoreDiscoveredDevices(
            [MarshalAs(UnmanagedType.LPStr)]string filename);

        /// <summary>
        /// The StringBuilder is marshalled as a writable buffer whose size comes from its Capacity,
        /// while the DLL is told bufSize. Callers should therefore give the builder a Capacity of
        /// at least bufSize. The marshaller copies the text back up to the first null character,
        /// and sizeCopied reports what the native side wrote.
        /// </summary>
        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_getDeviceID(
          Int32 deviceIndex,
          [MarshalAs(UnmanagedType.LPStr)]StringBuilder deviceID,
          UInt32 bufSize,
          out UInt32 sizeCopied);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_getGUID(
          Int32 deviceIndex,
          [MarshalAs(UnmanagedType.LPStr)]StringBuilder guid,
          UInt32 bufSize,
          out UInt32 sizeCopied);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_getHostName(
          Int32 deviceIndex,
          [MarshalAs(UnmanagedType.LPStr)]StringBuilder hostName,
          UInt32 bufSize,
          out UInt32 sizeCopied);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_getIPv4DomainName(
          Int32 deviceIndex,
          [MarshalAs(UnmanagedType.LPStr)]StringBuilder psIPv4DomainName,
          UInt32 dBufSize,
          out UInt32 pdSizeCopied);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_getIPv6DomainName(
          Int32 deviceIndex,
          [MarshalAs(UnmanagedType.LPStr)]StringBuilder psIPv6DomainName,
          UInt32 dBufSize,
          out UInt32 pdSizeCopied);

        /// <summary>
        /// Besides the text buffer, this call returns a second out bool, again one byte wide, that
        /// tells which address family the returned address uses.
        /// </summary>
        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_getPreferredAddress(
          Int32 deviceIndex,
          [MarshalAs(UnmanagedType.LPStr)]StringBuilder psAddress,
          UInt32 dBufSize,
          out UInt32 pdSizeCopied,
          [MarshalAs(UnmanagedType.U1)]out bool addressIsIPv4);

        /// <summary>
        /// Two separate outs: numAddresses counts the entries, and sizeCopied counts the characters
        /// written, so a list can have a nonzero size even when the count is zero.
        /// </summary>
        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_getIPv6Addresses(
            Int32 deviceIndex,
            [MarshalAs(UnmanagedType.LPStr)]StringBuilder ipv6AddressList,
            UInt32 bufSize,
            out UInt32 numAddresses,
            out UInt32 sizeCopied);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_getIPAddress(
          Int32 deviceIndex,
          [MarshalAs(UnmanagedType.LPStr)]StringBuilder ipAddress,
          UInt32 bufSize,
          out UInt32 sizeCopied);

        /// <summary>
        /// The out enum receives the native integer unchanged; a value that matches no
        /// SdiSdkAddressSource member still arrives, only without a name.
        /// </summary>
        [DllImport("sdisdk.dll", CharSet=CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_getIPAddressSource(Int32 deviceIndex, out SdiSdkAddressSource addressSource);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_getIPDefaultGateway(
          Int32 deviceIndex,
          [MarshalAs(UnmanagedType.LPStr)]StringBuilder psIPGateway,
          UInt32 dBufSize,
          out UInt32 pdSizeCopied);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_getIPSubnetMask(
          Int32 deviceIndex,
          [MarshalAs(UnmanagedType.LPStr)]StringBuilder psIPSubnetMask,
          UInt32 dBufSize,
          out UInt32 pdSizeCopied);

        /// <summary>
        /// Discovery type and scope come back as raw UInt32 values, not as enums, so comparing them
        /// with the DiscoveryType and DiscoveryScope constants above needs a conversion from int.
        /// </summary>
        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_getDiscoveryType(
          Int32 deviceIndex,
          out UInt32 discoveryType);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_getScopeType(
          Int32 deviceIndex,
          out UInt32 scopeType);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_getJetDirectPort(
          Int32 deviceIndex,
          out Int32 portNumber);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_getMACAddress(
          Int32 deviceIndex,
          [MarshalAs(UnmanagedType.LPStr)]StringBuilder macAddress,
          UInt32 bufSize,
          out UInt32 sizeCopied);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_getManufacturer(
          Int32 deviceIndex,
          [MarshalAs(UnmanagedType.LPStr)]StringBuilder manufacturer,
          UInt32 bufSize,
          out UInt32 sizeCopied);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_getModelName(
          Int32 deviceIndex,
          [MarshalAs(UnmanagedType.LPStr)]StringBuilder modelName,
          UInt32 bufSize,
          out UInt32 sizeCopied);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_getNumJetDirectPorts(
          Int32 deviceIndex,
          out Int32 numPorts );

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_getJetdirectModelNumber(
          Int32 deviceIndex,
          [MarshalAs(UnmanagedType.LPStr)]StringBuilder modelNumber,
          UInt32 bufSize,
          out UInt32 sizeCopied);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_getPMLDeviceModelNumber(
          Int32 deviceIndex,
          [MarshalAs(UnmanagedType.LPStr)]StringBuilder modelNumber,
          UInt32 bufSize,
          out UInt32 sizeCopied);

        /// <summary>
        /// Like the availability checks, the yes-or-no answer about a device is carried in the
        /// returned SdiSdkReturnCode.
        /// </summary>
        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_isSetJetDirectCommunityName(Int32 deviceIndex);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_isSetJetDirectPassword(Int32 deviceIndex);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_recommendPortName(
          Int32 deviceIndex,
          [MarshalAs(UnmanagedType.LPStr)]StringBuilder portName,
          UInt32 bufSize,
          out UInt32 sizeCopied);

        /// <summary>
        /// The community name and, in the next declaration, the password are passed as ANSI strings
        /// in plain form; the managed side applies no transformation of its own.
        /// </summary>
        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_validateJetDirectCommunityName(
            Int32 deviceIndex,
            [MarshalAs(UnmanagedType.LPStr)]string communityName);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_validateJetDirectPassword(
            Int32 deviceIndex,
            [MarshalAs(UnmanagedType.LPStr)]string password,
            [MarshalAs(UnmanagedType.LPStr)]string jdCommunityName);

        /// <summary>
        /// Checks a port name on its own, while ValidateJetDirectCommunityName and
        /// ValidateJetDirectPassword above also take a device index.
        /// </summary>
        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_validatePortName(
            [MarshalAs(UnmanagedType.LPStr)]string portname);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_isValidIPAddress(
            [MarshalAs(UnmanagedType.LPStr)]string ipAddress);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_isValidIPv6Address(
            [MarshalAs(UnmanagedType.LPStr)]string ipv6Address);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_isValidIPHostname(
            [MarshalAs(UnmanagedType.LPStr)]string hostname);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_isValidJetDirectCommunityName(
            [MarshalAs(UnmanagedType.LPStr)]string communityName);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_isValidJetDirectPassword(
            [MarshalAs(UnmanagedType.LPStr)]string password);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_isValidMACAddress(
           [MarshalAs(UnmanagedType.LPStr)]string macAddress);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_isValidPortName(
            [MarshalAs(UnmanagedType.LPStr)]string portname);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_isValidSubnetMask(
            [MarshalAs(UnmanagedType.LPStr)]string subnetMask);

        /// <summary>
        /// Takes only the device index; the address settings come from the native side, not from
        /// the AutoIPSubnet constant in this class.
        /// </summary>
        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_setDeviceToAutoIP(
             Int32 deviceIndex);

        /// <summary>
        /// All five strings are passed positionally in the order address, subnet, gateway,
        /// community name, password, so swapping two same-typed arguments would still compile but
        /// send wrong values.
        /// </summary>
        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_configureTCPIP(
            Int32 deviceIndex,
            [MarshalAs(UnmanagedType.LPStr)]string ipaddress,
            [MarshalAs(UnmanagedType.LPStr)]string subnet,
            [MarshalAs(UnmanagedType.LPStr)]string gateway,
            [MarshalAs(UnmanagedType.LPStr)]string jdCommunityName,
            [MarshalAs(UnmanagedType.LPStr)]string jdPassword);

        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_buildIPPrintPath(
            Int32 deviceIndex,
            [MarshalAs(UnmanagedType.LPStr)]string portName);

        /// <summary>
        /// Builds a print path without a discovered-device index, relying only on the values passed
        /// in. Most parameters are strings of the same type, so the order is checked only by
        /// position and not by the compiler.
        /// </summary>
        [DllImport("sdisdk.dll", CharSet = CharSet.Ansi)]

        static extern private SdiSdkReturnCode SDI_buildBlindIPPrintPath(
            [MarshalAs(UnmanagedType.LPStr)]string ipAddress,
            [MarshalAs(UnmanagedType.LPStr)]string guid,
            [MarshalAs(UnmanagedType.LPStr)]string macAddress,
            Int32 portNumber,
            [MarshalAs(UnmanagedType.LPStr)]string portName,
            [MarshalAs(UnmanagedType.LPStr)]string hostName,
            [MarshalAs(UnmanagedType.LPStr)]string ipv4DomainName,
            [MarshalAs(UnmanagedType.LPStr)]string ipv6DomainName,
            [MarshalAs(UnmanagedType.LPStr)]string ipv6AddressList);

        #endregion NativeMethods

        #region public methods - ISdiSdk Members

        /// <summary>
        /// No null check: a null logger is stored as given.
        /// </summary>
        public SdiSdkMarshaller(ILogger logger)
        {
            m_logger = logger;
        }

        /// <summary>
        /// From here on, each method calls its extern with the same arguments in the same order and
        /// returns the SdiSdkReturnCode unchanged, with no translation of error codes into
        /// exceptions.
        /// </summary>
        public SdiSdkReturnCode SetLoggingLevel(SdiSdkLoggingLevel loggingLevel)
        {
            return SDI_setLoggingLevel(loggingLevel);
        }

        /// <summary>
        /// The bool is forwarded as is and reaches the DLL as one byte through the U1 attribute on
        /// the extern.
        /// </summary>
        public SdiSdkReturnCode Startup(bool openFwApplicationException)
        {
            return SDI_startup(openFwApplicationException);
        }

        /// <summary>
        /// Shutdown takes its own bool, separate from the one given to Startup, so the two calls
        /// can choose differently.
        /// </summary>
        public SdiSdkReturnCode Shutdown(bool closeFwApplicationException)
        {
            return SDI_shutdown(closeFwApplicationException);
        }

        public SdiSdkReturnCode IsIPAvailable()
        {
            return SDI_isIPAvailable();
        }

        public SdiSdkReturnCode IsIPv6Available()
        {
            return SDI_isIPv6Available();
        }

        public SdiSdkReturnCode FirewallIsEnabled()
        {
            return SDI_FirewallIsEnabled();
        }

        public SdiSdkReturnCode ClearDiscoveredDevices()
        {
            return SDI_clearDiscoveredDevices();
        }

        /// <summary>
        /// The four single-target discovery methods share this shape: a target string, a model
        /// filter, a callback and private data, all passed straight through.
        /// </summary>
        public SdiSdkReturnCode DiscoverGUID(
            String guid,
            String modelFilter,
            Callback discoveryCallback,
            IntPtr privateData)
        {
            return SDI_discoverGUID(
                guid,
                modelFilter,
                discoveryCallback,
                privateData );
        }

        public SdiSdkReturnCode DiscoverHostName(
            String hostname,
            String modelFilter,
            Callback discoveryCallback,
            IntPtr privateData)
        {
            return SDI_discoverHostName(
                hostname,
                modelFilter,
                discoveryCallback,
                privateData );
        }

        public SdiSdkReturnCode DiscoverIP(
            String address,
            String modelFilter,
            Callback discoveryCallback,
            IntPtr privateData)
        {
             return SDI_discoverIP(
                address,
                modelFilter,
                discoveryCallback,
                privateData );
        }

        public SdiSdkReturnCode DiscoverMAC(
            String address,
            String modelFilter,
            Callback discoveryCallback,
            IntPtr privateData)
        {
            return SDI_discoverMAC(
                address,
                modelFilter,
                discoveryCallback,
                privateData );
        }

        /// <summary>
        /// The hop counts go through without clamping, so a value outside MinimumSLPHops to
        /// MaximumSLPHops or the WSD bounds reaches the DLL unchanged.
        /// </summary>
        public SdiSdkReturnCode StartDiscoveringDevices(
            String modelFilter,
            Callback discoveryCallback,
            IntPtr privateData,
            uint uiDiscoveryAttempts,
            uint uiDiscoveryType,
            Int32 slpHopCount,
            Int32 wsdHopCount)
        {
            return SDI_startDiscoveringDevices(
                modelFilter,
                discoveryCallback,
                privateData,
                uiDiscoveryAttempts,
                uiDiscoveryType,
                slpHopCount,
                wsdHopCount );
        }

        /// <summary>
        /// Returns the native one-byte boolean as a managed Boolean; mseconds is forwarded without
        /// any range check, so zero or negative values reach the DLL as given.
        /// </summary>
        public Boolean IsDiscoveryDone(int mseconds)
        {
            return SDI_isDiscoveryDone(mseconds); 
        }

        public SdiSdkReturnCode StopDiscoveringDevices()
        {
            return SDI_stopDiscoveringDevices();
        }

        /// <summary>
        /// The out parameter is assigned directly by the native call, so the caller sees exactly
        /// the value the DLL wrote.
        /// </summary>
        public SdiSdkReturnCode GetNumDiscoveredDevices(
            out int numDevices )
        {
            return SDI_getNumDiscoveredDevices(
                out numDevices );
        }

        /// <summary>
        /// Forwards the signed deviceIndex as is, so negative values such as AllDevices pass
        /// through untouched.
        /// </summary>
        public SdiSdkReturnCode SaveDiscoveredDevices(
            String filename,
            Int32 deviceIndex)
        {
            return SDI_saveDiscoveredDevices(
                filename,
                deviceIndex);
        }

        public SdiSdkReturnCode RestoreDiscoveredDevices(
            String filename)
        {
            return SDI_restoreDiscoveredDevices(
                filename);
        }

        /// <summary>
        /// Device getters that fill text follow this pattern: the caller supplies a StringBuilder
        /// and its size, and the native side fills the text and reports the length through
        /// sizeCopied.
        /// </summary>
        public SdiSdkReturnCode GetDeviceID(
            Int32 deviceIndex,
            StringBuilder deviceID,
            UInt32 bufSize,
            out UInt32 sizeCopied)
        {
            return SDI_getDeviceID(
                deviceIndex,
                deviceID,
                bufSize,
                out sizeCopied);
        }

        public SdiSdkReturnCode GetGUID(
            Int32 deviceIndex,
            StringBuilder guid,
            UInt32 bufSize,
            out UInt32 sizeCopied)
        {
            return SDI_getGUID(
                deviceIndex,
                guid,
                bufSize,
                out sizeCopied);
        }

        public SdiSdkReturnCode GetHostName(
            Int32 deviceIndex,
            StringBuilder hostName,
            UInt32 bufSize,
            out UInt32 sizeCopied)
        {
            return SDI_getHostName(
                deviceIndex,
                hostName,
                bufSize,
                out sizeCopied);
        }

        public SdiSdkReturnCode GetIPv4DomainName(
           Int32 deviceIndex,
           StringBuilder psIPv4DomainName,
           UInt32 dBufSize,
           out UInt32 pdSizeCopied)
        {
            return SDI_getIPv4DomainName(
                deviceIndex,
                psIPv4DomainName,
                dBufSize,
                out pdSizeCopied);
        }

        public SdiSdkReturnCode GetIPv6DomainName(
           Int32 deviceIndex,
           StringBuilder psIPv6DomainName,
           UInt32 dBufSize,
           out UInt32 pdSizeCopied)
        {
            return SDI_getIPv6DomainName(
                deviceIndex,
                psIPv6DomainName,
                dBufSize,
                out pdSizeCopied);
        }

        /// <summary>
        /// Both outs come straight from the native call; the wrapper does not check addressIsIPv4
        /// against the text in psAddress.
        /// </summary>
        public SdiSdkReturnCode GetPreferredAddress(
          Int32 deviceIndex,
          StringBuilder psAddress,
          UInt32 dBufSize,
          out UInt32 pdSizeCopied,
          out bool addressIsIPv4)
        {
            return SDI_getPreferredAddress(
                deviceIndex,
                psAddress,
                dBufSize,
                out pdSizeCopied,
                out addressIsIPv4);
        }

        /// <summary>
        /// The only method here that changes native output before returning it.
        /// </summary>
        public SdiSdkReturnCode GetIPv6Addresses(
            Int32 deviceIndex,
            StringBuilder ipv6AddressList,
            UInt32 bufSize,
            out UInt32 numAddresses,
            out UInt32 sizeCopied)
        {
            // The native call runs first so that numAddresses and sizeCopied hold the DLL's values
            // before the zero-count check below.
            SdiSdkReturnCode returnCode = SDI_getIPv6Addresses(deviceIndex, ipv6AddressList, bufSize, out numAddresses, out sizeCopied);
            // Driver returns a semicolon in sizeCopied even when num addresses is 0
            if (numAddresses == 0)
            {
                // Removing the whole range from 0 to Length leaves the builder empty without
                // replacing it, so the caller's StringBuilder instance keeps its capacity. For
                // example, a count of 0 with a buffer holding ";" turns into an empty string.
                ipv6AddressList.Remove(0, ipv6AddressList.Length);
                // Keeps sizeCopied consistent with the now empty buffer, so a caller sizing a
                // substring by it gets 0 characters.
                sizeCopied = 0;
            }

            // The return code is passed through untouched; the cleanup above runs whatever the
            // code is, and only numAddresses decides whether it runs.
            return returnCode;
        }

        public SdiSdkReturnCode GetIPAddress(
            Int32 deviceIndex,
            StringBuilder ipAddress,
            UInt32 bufSize,
            out UInt32 sizeCopied)
        {
            return SDI_getIPAddress(
                deviceIndex,
                ipAddress,
                bufSize,
                out sizeCopied);
        }

        /// <summary>
        /// The address source is returned through an out parameter in the same way as by the
        /// extern, with no fallback if the native call fails.
        /// </summary>
        public SdiSdkReturnCode GetIPAddressSource(
            Int32 deviceIndex,
            out SdiSdkAddressSource addressSource)
        {
            return SDI_getIPAddressSource(deviceIndex, out addressSource);
        }

        public SdiSdkReturnCode GetIPDefaultGateway(
            Int32 deviceIndex,
            StringBuilder psIPGateway,
            UInt32 dBufSize,
            out UInt32 pdSizeCopied)
        {
            return SDI_getIPDefaultGateway(
                deviceIndex,
                psIPGateway,
                dBufSize,
                out pdSizeCopied);
        }

        public SdiSdkReturnCode GetIPSubnetMask(
            Int32 deviceIndex,
            StringBuilder psIPSubnetMask,
            UInt32 dBufSize,
            out UInt32 pdSizeCopied)
        {
            return SDI_getIPSubnetMask(
                deviceIndex,
                psIPSubnetMask,
                dBufSize,
                out pdSizeCopied);
        }

        /// <summary>
        /// The UInt32 result can be tested against the DiscoveryType constants, e.g. (discoveryType
        /// &amp; 4) != 0 for the flag of value 4.
        /// </summary>
        public SdiSdkReturnCode GetDiscoveryType(
            Int32 deviceIndex,
            out UInt32 discoveryType)
        {
            return SDI_getDiscoveryType(deviceIndex, out discoveryType);
        }

        public SdiSdkReturnCode GetScopeType(
            Int32 deviceIndex,
            out UInt32 scopeType)
        {
            return SDI_getScopeType(deviceIndex, out scopeType);
        }

        /// <summary>
        /// GetNumJetDirectPorts reports how many ports exist; this call returns a single port
        /// number for the device and takes no port position.
        /// </summary>
        public SdiSdkReturnCode GetJetDirectPort(
          Int32 deviceIndex,
          out Int32 portNumber)
        {
            return SDI_getJetDirectPort(deviceIndex, out portNumber);
        }

        public SdiSdkReturnCode GetMACAddress(
            Int32 deviceIndex,
            StringBuilder macAddress,
            UInt32 bufSize,
            out UInt32 sizeCopied)
        {
            return SDI_getMACAddress(
                deviceIndex,
                macAddress,
                bufSize,
                out sizeCopied);
        }

        public SdiSdkReturnCode GetManufacturer(
            Int32 deviceIndex,
            StringBuilder manufacturer,
            UInt32 bufSize,
            out UInt32 sizeCopied)
        {
            return SDI_getManufacturer(
                deviceIndex,
                manufacturer,
                bufSize,
                out sizeCopied);
        }

        public SdiSdkReturnCode GetModelName(
            Int32 deviceIndex,
            StringBuilder modelName,
            UInt32 bufSize,
            out UInt32 sizeCopied)
        {
            return SDI_getModelName(
                deviceIndex,
                modelName,
                bufSize,
                out sizeCopied);
        }

        public SdiSdkReturnCode GetNumJetDirectPorts(
            Int32 deviceIndex,
            out Int32 numPorts)
        {
            return SDI_getNumJetDirectPorts(deviceIndex, out numPorts);
        }

        public SdiSdkReturnCode GetJetdirectModelNumber(
            Int32 deviceIndex,
            StringBuilder modelNumber,
            UInt32 bufSize,
            out UInt32 sizeCopied)
        {
            return SDI_getJetdirectModelNumber(
                deviceIndex,
                modelNumber,
                bufSize,
                out sizeCopied);
        }

        public SdiSdkReturnCode GetPMLDeviceModelNumber(
            Int32 deviceIndex,
            StringBuilder modelNumber,
            UInt32 bufSize,
            out UInt32 sizeCopied)
        {
            return SDI_getPMLDeviceModelNumber(
                deviceIndex,
                modelNumber,
                bufSize,
                out sizeCopied);
        }

        /// <summary>
        /// The answer is read from the returned code, as with the other Is methods.
        /// </summary>
        public SdiSdkReturnCode IsSetJetDirectCommunityName(Int32 deviceIndex)
        {
            return SDI_isSetJetDirectCommunityName(deviceIndex);
        }

        public SdiSdkReturnCode IsSetJetDirectPassword(Int32 deviceIndex)
        {
            return SDI_isSetJetDirectPassword(deviceIndex);
        }

        public SdiSdkReturnCode RecommendPortName(
            Int32 deviceIndex,
            StringBuilder portName,
            UInt32 bufSize,
            out UInt32 sizeCopied)
        {
            return SDI_recommendPortName(
                deviceIndex,
                portName,
                bufSize,
                out sizeCopied);
        }

        /// <summary>
        /// Sends the candidate community name to the DLL together with the device index, unlike
        /// IsValidJetDirectCommunityName, which takes only the string.
        /// </summary>
        public SdiSdkReturnCode ValidateJetDirectCommunityName(
            Int32 deviceIndex,
            String communityName)
        {
            return SDI_validateJetDirectCommunityName(
                deviceIndex,
                communityName);
        }

        public SdiSdkReturnCode ValidateJetDirectPassword(
            Int32 deviceIndex,
            String password,
            String jdCommunityName)
        {
            return SDI_validateJetDirectPassword(
                deviceIndex,
                password,
                jdCommunityName);
        }

        /// <summary>
        /// The Validate and IsValid pairs for port names each forward to their own export, so their
        /// results can differ.
        /// </summary>
        public SdiSdkReturnCode ValidatePortName(
            String portname)
        {
            return SDI_validatePortName(portname);
        }

        /// <summary>
        /// Each IsValid method sends a single string and returns the verdict as a code; the managed
        /// side does no parsing, trimming or null check before the call.
        /// </summary>
        public SdiSdkReturnCode IsValidIPAddress(
            String ipAddress)
        {
            return SDI_isValidIPAddress(
                ipAddress);
        }
        public SdiSdkReturnCode IsValidIPv6Address(
            String ipv6Address)
        {
            return SDI_isValidIPv6Address(
                ipv6Address);
        }

        public SdiSdkReturnCode IsValidIPHostname(
            string hostname)
        {
            return SDI_isValidIPHostname(hostname);
        }

        public SdiSdkReturnCode IsValidJetDirectCommunityName(
            String communityName)
        {
            return SDI_isValidJetDirectCommunityName(
                communityName);
        }

        public SdiSdkReturnCode IsValidJetDirectPassword(
            String password)
        {
            return SDI_isValidJetDirectPassword(
                password);
        }

        public SdiSdkReturnCode IsValidMACAddress(
            String macAddress)
        {
            return SDI_isValidMACAddress(
                macAddress);
        }

        public SdiSdkReturnCode IsValidPortName(
            String portName)
        {
            return SDI_isValidPortName(
                portName);
        }

        public SdiSdkReturnCode IsValidSubnetMask(
            String subnetMask)
        {
            return SDI_isValidSubnetMask(
                subnetMask);
        }

        /// <summary>
        /// Forwards only the index; no new address is passed from managed code.
        /// </summary>
        public SdiSdkReturnCode SetDeviceToAutoIP(
            Int32 deviceIndex)
        {
            return SDI_setDeviceToAutoIP(deviceIndex);
        }

        /// <summary>
        /// The argument order here matches the extern exactly, so a change to one signature has to
        /// be mirrored in the other.
        /// </summary>
        public SdiSdkReturnCode ConfigureTCPIP(
            Int32 deviceIndex,
            String ipaddress,
            String subnet,
            String gateway,
            String jdCommunityName,
            String jdPassword)
        {
            return SDI_configureTCPIP(
                deviceIndex,
                ipaddress,
                subnet,
                gateway,
                jdCommunityName,
                jdPassword);
        }

        /// <summary>
        /// Uses the device selected by index together with the caller's port name.
        /// </summary>
        public SdiSdkReturnCode BuildIPPrintPath(
            Int32 deviceIndex,
            String portName)
        {
            return SDI_buildIPPrintPath(deviceIndex, portName);
        }

        /// <summary>
        /// Takes every address value directly instead of a device index, and forwards all nine
        /// arguments in the order the extern declares them.
        /// </summary>
        public SdiSdkReturnCode BuildBlindIPPrintPath(
            String ipAddress,
            String guid,
            String macAddress,
            Int32 portNumber,
            String portName,
            String hostName,
            String ipv4DomainName,
            String ipv6DomainName,
            String ipv6AddressList)
        {
            return SDI_buildBlindIPPrintPath(
                ipAddress,
                guid,
                macAddress,
                portNumber,
                portName,
                hostName,
                ipv4DomainName,
                ipv6DomainName,
                ipv6AddressList);
        }

        #endregion
    }
}
