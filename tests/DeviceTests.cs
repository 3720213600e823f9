/*
 * Checks device queries made straight on the SDK after an all-devices search. It covers the detail
 * getters that read by index, their refusal of a bad index or a short buffer, and saving and
 * restoring the discovered list through files. StartWith sets the printers that answer, Discover
 * runs the engine's search, and Read calls a string getter for one index.
 */
using System.IO;
using System.Text;
using IXVEVO.CommonTypes.CSI;
using IXVEVO.ConnectManager.CSI;
using Xunit;

namespace IXVEVO.ConnectManager.Tests
{
    public class DeviceTests : SdkTestBase
    {
        [Fact]
        public void DeviceDetailsComeFromThePrinter()
        {
            StartWith(LaserJet, DeskJet);
            Discover("", "", DeviceDiscoveryType.AllDevices);

            Assert.Equal("MFG:IXVEVO;MDL:LaserJet Pro 400;", Read(m_sdk.GetDeviceID, 0));
            Assert.Equal("6f1c2a90-0001", Read(m_sdk.GetGUID, 0));
            Assert.Equal("v6.example.com", Read(m_sdk.GetIPv6DomainName, 0));
            Assert.Equal("192.0.2.1", Read(m_sdk.GetIPDefaultGateway, 0));
            Assert.Equal("255.255.255.0", Read(m_sdk.GetIPSubnetMask, 0));
            Assert.Equal("IXVEVO", Read(m_sdk.GetManufacturer, 0));
            Assert.Equal("J8031A", Read(m_sdk.GetJetdirectModelNumber, 0));
            Assert.Equal("CE516A", Read(m_sdk.GetPMLDeviceModelNumber, 0));

            SdiSdkAddressSource source;
            uint discoveryType, scopeType;
            int port, ports;
            m_sdk.GetIPAddressSource(0, out source);
            m_sdk.GetDiscoveryType(0, out discoveryType);
            m_sdk.GetScopeType(0, out scopeType);
            m_sdk.GetJetDirectPort(0, out port);
            m_sdk.GetNumJetDirectPorts(0, out ports);
            // The literals 1u and 2u matter: the values are boxed into object arrays and compared
            // one by one, and a boxed int never equals a boxed uint.
            Assert.Equal(new object[] { SdiSdkAddressSource.AddressSourceDHCP, 1u, 2u, 9100, 2 }, new object[] { source, discoveryType, scopeType, port, ports });

            var address = new StringBuilder(100);
            uint sizeCopied;
            bool isIPv4;
            m_sdk.GetPreferredAddress(0, address, 100, out sizeCopied, out isIPv4);
            Assert.Equal("192.0.2.11", address.ToString());
            Assert.True(isIPv4);
            // The same StringBuilder is reused, so the check also expects the second call to
            // replace the first address rather than append to it; index 1 is DeskJet, whose
            // preferred address is IPv6.
            m_sdk.GetPreferredAddress(1, address, 100, out sizeCopied, out isIPv4);
            Assert.Equal("2001:db8::13", address.ToString());
            Assert.False(isIPv4);
        }

        [Fact]
        public void DeviceDetailsRefuseAnUnlistedIndexAndAShortBuffer()
        {
            StartWith(LaserJet);
            Discover("", "", DeviceDiscoveryType.AllDevices);
            uint sizeCopied;
            int port;

            // Only one printer was found, so 1 and -1 both lie outside the list.
            Assert.Equal(SdiSdkReturnCode.InvalidIndex, m_sdk.GetGUID(1, new StringBuilder(100), 100, out sizeCopied));
            Assert.Equal(SdiSdkReturnCode.InvalidIndex, m_sdk.GetJetDirectPort(-1, out port));
            Assert.Equal(SdiSdkReturnCode.NotEnoughCharSpace, m_sdk.GetDeviceID(0, new StringBuilder(10), 10, out sizeCopied));
            // Although the 10-character buffer is too small, sizeCopied still reports 33, one more
            // than the 32 characters of the device ID read in the first test.
            Assert.Equal(33u, sizeCopied);
        }

        [Fact]
        public void SavedDevicesAreRestored()
        {
            StartWith(LaserJet, OfficeJet, DeskJet);
            Discover("", "", DeviceDiscoveryType.AllDevices);
            string one = Path.GetTempFileName(), all = Path.GetTempFileName();
            int count;

            // The second argument picks what is saved: 1 saves only OfficeJet, -1 saves all three,
            // and 3, past the last index, is refused below.
            Assert.Equal(SdiSdkReturnCode.Success, m_sdk.SaveDiscoveredDevices(one, 1));
            Assert.Equal(SdiSdkReturnCode.Success, m_sdk.SaveDiscoveredDevices(all, -1));
            m_sdk.ClearDiscoveredDevices();

            Assert.Equal(SdiSdkReturnCode.Success, m_sdk.RestoreDiscoveredDevices(one));
            m_sdk.GetNumDiscoveredDevices(out count);
            Assert.Equal(1, count);
            Assert.Equal("OfficeJet 250", Read(m_sdk.GetModelName, 0));
            // Restoring the full file replaces the single restored device instead of adding to it,
            // and keeps the saved order.
            Assert.Equal(SdiSdkReturnCode.Success, m_sdk.RestoreDiscoveredDevices(all));
            Assert.Equal(new[] { "LaserJet Pro 400", "OfficeJet 250", "DeskJet 2700" }, m_engine.GetDiscoveredDevices().ConvertAll(p => p.ModelName));
            Assert.Equal("MFG:IXVEVO;MDL:LaserJet Pro 400;", Read(m_sdk.GetDeviceID, 0));

            Assert.Equal(SdiSdkReturnCode.InvalidIndex, m_sdk.SaveDiscoveredDevices(one, 3));
            Assert.Equal(SdiSdkReturnCode.InvalidFilePath, m_sdk.SaveDiscoveredDevices("/no/such/folder/devices.txt", -1));
            Assert.Equal(SdiSdkReturnCode.InvalidFilePath, m_sdk.RestoreDiscoveredDevices("/no/such/folder/devices.txt"));
        }
    }
}
