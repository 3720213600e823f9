/*
 * Checks print paths built through the engine and the SDK, the spooler and duplicate-port
 * failures, and Jetdirect community name and password checks. It also covers TCP/IP
 * reconfiguration of a device and the blind path that finds a printer by address alone. Each test
 * sets its printers with StartWith, and most run an all-devices search first so index 0 is the
 * first printer given.
 */
using System.Collections.Generic;
using IXVEVO.CommonTools.CSI;
using IXVEVO.CommonTypes.CSI;
using IXVEVO.ConnectManager.CSI;
using Xunit;

namespace IXVEVO.ConnectManager.Tests
{
    // The ports that a test makes stay made for the whole run, so each test makes its own.
    public class PrintPathTests : SdkTestBase
    {
        /// <summary>
        /// Each description is bar-separated key=value pairs; LaserJet23 has only an IPv6 address,
        /// and LaserJet31 is found by the blind path alone, with no search.
        /// </summary>
        const string LaserJet21 = "model=LaserJet 21|mac=00:1B:78:00:00:21|hostname=lj21|ipv4=192.0.2.21|discovery=1";
        const string LaserJet22 = "model=LaserJet 22|mac=00:1B:78:00:00:22|hostname=lj22|ipv4=192.0.2.22|discovery=1";
        const string LaserJet23 = "model=LaserJet 23|mac=00:1B:78:00:00:23|hostname=lj23|ipv6=2001:db8::23|discovery=2";
        const string LaserJet31 = "model=LaserJet 31|mac=00:1B:78:00:00:31|hostname=lj31|ipv4=192.0.2.31";

        [Fact]
        public void IPPrintPathIsBuiltForADiscoveredPrinter()
        {
            StartWith(LaserJet21, DeskJet, LaserJet23);
            List<Installer_NetworkPrinter> printers = Discover("", "", DeviceDiscoveryType.AllDevices);

            // A printer with an IPv4 address gets a port named after that address, which also
            // prints to it.
            Assert.Equal(ReturnStatusType.FinishedOK, m_engine.BuildIPPrintPath(printers[0]));
            Assert.Equal("192.0.2.21", m_engine.CurrentPrinterPort.PortName);
            Assert.Equal("192.0.2.21", m_engine.CurrentPrinterPort.HostNameOrIPAddress);
            Assert.Equal(ReturnStatusType.FinishedOK, m_engine.BuildIPPrintPath(printers[1]));
            // The IPv6-only DeskJet gets a port named after its IPv6 address but printing to its
            // host name dj2700.
            Assert.Equal("2001:db8::13", m_engine.CurrentPrinterPort.PortName);
            Assert.Equal("dj2700", m_engine.CurrentPrinterPort.HostNameOrIPAddress);
            // A printer object that carries only Index 2 still gives LaserJet23's host name, so
            // the device is looked up by index.
            Assert.Equal(ReturnStatusType.FinishedOK, m_engine.BuildIPPrintPath(new Installer_NetworkPrinter { Index = 2 }));
            Assert.Equal("lj23", m_engine.CurrentPrinterPort.HostNameOrIPAddress);
        }

        [Fact]
        public void PrintPathFailsWhenTheSpoolerIsDownOrThePortIsTaken()
        {
            StartWith(LaserJet22);
            List<Installer_NetworkPrinter> printers = Discover("", "", DeviceDiscoveryType.AllDevices);

            // With the spooler reported as not running, the build fails and leaves the port name
            // free; once it runs, the first build succeeds and a second one for the same printer
            // fails because the port now exists.
            m_spoolerRuns = false;
            Assert.Equal(ReturnStatusType.FinishedFail, m_engine.BuildIPPrintPath(printers[0]));
            Assert.Equal(SdiSdkReturnCode.Success, m_sdk.ValidatePortName("192.0.2.22"));
            m_spoolerRuns = true;
            Assert.Equal(ReturnStatusType.FinishedOK, m_engine.BuildIPPrintPath(printers[0]));
            Assert.Equal(ReturnStatusType.FinishedFail, m_engine.BuildIPPrintPath(printers[0]));
            Assert.Equal(SdiSdkReturnCode.DuplicatePortName, m_sdk.ValidatePortName("192.0.2.22"));
            // A comma in the port name is a syntax error, and index 1 is past the only printer.
            Assert.Equal(SdiSdkReturnCode.SyntaxError, m_sdk.BuildIPPrintPath(0, "IP,22"));
            Assert.Equal(SdiSdkReturnCode.InvalidIndex, m_sdk.BuildIPPrintPath(1, "IP_22"));
        }

        [Fact]
        public void JetdirectCredentialsAreCheckedAgainstThePrinter()
        {
            StartWith(LaserJet, OfficeJet);
            Discover("", "", DeviceDiscoveryType.AllDevices);

            // LaserJet has both a community name and a password set and OfficeJet neither, so any
            // values pass for index 1.
            Assert.Equal(SdiSdkReturnCode.Success, m_sdk.IsSetJetDirectCommunityName(0));
            Assert.Equal(SdiSdkReturnCode.Success, m_sdk.IsSetJetDirectPassword(0));
            Assert.Equal(SdiSdkReturnCode.Failure, m_sdk.IsSetJetDirectCommunityName(1));
            Assert.Equal(SdiSdkReturnCode.Failure, m_sdk.IsSetJetDirectPassword(1));
            Assert.Equal(SdiSdkReturnCode.Success, m_sdk.ValidateJetDirectCommunityName(0, "public"));
            Assert.Equal(SdiSdkReturnCode.Success, m_sdk.ValidateJetDirectPassword(0, "secret", "public"));
            Assert.Equal(SdiSdkReturnCode.Success, m_sdk.ValidateJetDirectPassword(1, "any", "any"));
            Assert.Equal(SdiSdkReturnCode.Success, m_sdk.IsValidJetDirectCommunityName("public"));
            Assert.Equal(SdiSdkReturnCode.SyntaxError, m_sdk.IsValidJetDirectCommunityName("pub lic"));
            Assert.Equal(SdiSdkReturnCode.Success, m_sdk.IsValidJetDirectPassword("secret"));
            // The 21-character password is refused while the 6-character one passes.
            Assert.Equal(SdiSdkReturnCode.SyntaxError, m_sdk.IsValidJetDirectPassword("secret-longer-than-16"));
        }

        [Fact]
        public void DeviceTakesANewTCPIPSetupOrAutoIP()
        {
            StartWith(LaserJet);
            Discover("", "", DeviceDiscoveryType.AllDevices);
            SdiSdkAddressSource source;

            Assert.Equal(SdiSdkReturnCode.Success, m_sdk.ConfigureTCPIP(0, "192.0.2.50", "255.255.0.0", "", "public", "secret"));
            m_sdk.GetIPAddressSource(0, out source);
            Assert.Equal("192.0.2.50", Read(m_sdk.GetIPAddress, 0));
            Assert.Equal(SdiSdkAddressSource.AddressSourceStatic, source);

            Assert.Equal(SdiSdkReturnCode.Success, m_sdk.SetDeviceToAutoIP(0));
            m_sdk.GetIPAddressSource(0, out source);
            Assert.Equal("169.254.1.1", Read(m_sdk.GetIPAddress, 0));
            Assert.Equal(SdiSdkAddressSource.AddressSourceAPIPA, source);
        }

        [Fact]
        public void BlindPrintPathFindsThePrinterAndMakesItsPort()
        {
            StartWith(LaserJet31);

            // No search ran, yet the blind path adds the answering printer at index 0 with the
            // given port 9101, domain and port name, which is then taken.
            Assert.Equal(SdiSdkReturnCode.Success, m_sdk.BuildBlindIPPrintPath("192.0.2.31", null, null, 9101, "Blind_31", null, "corp.example", null, null));

            int count, port;
            m_sdk.GetNumDiscoveredDevices(out count);
            m_sdk.GetJetDirectPort(0, out port);
            Assert.Equal(1, count);
            Assert.Equal(9101, port);
            // A new printer object has Index 0, so it reads the device the blind path added.
            Assert.Equal("corp.example", m_engine.RetrieveDomainNameFromDiscoveredDevice(new Installer_NetworkPrinter()).DomainName);
            Assert.Equal(SdiSdkReturnCode.DuplicatePortName, m_sdk.ValidatePortName("Blind_31"));
        }

        [Fact]
        public void SetupAndBlindPathRefuseBadInput()
        {
            StartWith(LaserJet);
            Discover("", "", DeviceDiscoveryType.AllDevices);

            Assert.Equal(SdiSdkReturnCode.InvalidJetdirectCommunityName, m_sdk.ValidateJetDirectCommunityName(0, "private"));
            // The community name is checked before the password: the right password with the wrong
            // community reports the community error.
            Assert.Equal(SdiSdkReturnCode.InvalidJetdirectCommunityName, m_sdk.ValidateJetDirectPassword(0, "secret", "private"));
            Assert.Equal(SdiSdkReturnCode.InvalidJetdirectPassword, m_sdk.ValidateJetDirectPassword(0, "wrong", "public"));
            Assert.Equal(SdiSdkReturnCode.InvalidIP, m_sdk.ConfigureTCPIP(0, "192.0.2", "255.255.255.0", "", "public", "secret"));
            Assert.Equal(SdiSdkReturnCode.SyntaxError, m_sdk.ConfigureTCPIP(0, "192.0.2.50", "255.0.255.0", "", "public", "secret"));
            Assert.Equal(SdiSdkReturnCode.InvalidJetdirectPassword, m_sdk.ConfigureTCPIP(0, "192.0.2.50", "255.255.255.0", "", "public", "wrong"));
            // The failed calls above left the device's address unchanged.
            Assert.Equal("192.0.2.11", Read(m_sdk.GetIPAddress, 0));
            Assert.Equal(SdiSdkReturnCode.SyntaxError, m_sdk.BuildBlindIPPrintPath(null, null, null, 0, null, null, null, null, null));
            // An address where no printer answers gives NoPrintPathFound, while all-null arguments
            // fail earlier as a syntax error.
            Assert.Equal(SdiSdkReturnCode.NoPrintPathFound, m_sdk.BuildBlindIPPrintPath("192.0.2.200", null, null, 0, null, null, null, null, null));
        }
    }
}
