/*
 * Checks discovery through the engine and straight through the SDK. It covers progress and
 * completion events, which printers each discovery type finds, GUID search with a callback,
 * stopping, model filtering, IPv6 and domain lookups, and the error codes for bad input, a
 * firewall or a busy search. StartWith sets the answering printers from bar-separated key=value
 * descriptions, and Discover runs an engine search and returns its list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXVEVO.CommonTools.CSI;
using IXVEVO.CommonTypes.CSI;
using IXVEVO.ConnectManager.CSI;
using Xunit;

namespace IXVEVO.ConnectManager.Tests
{
    public class DiscoveryTests : SdkTestBase
    {
        [Fact]
        public void DiscoveryByIPReportsRisingProgressAndFindsThePrinter()
        {
            StartWith(LaserJet, OfficeJet, DeskJet);
            var steps = new List<int>();
            CompletionEventData completion = null;
            // The handlers are attached before the search starts so that every step and the
            // completion are captured.
            m_engine.StatusEvent += (sender, e) => steps.Add(((StatusEventData)e).CurrentStep);
            m_engine.NetworkDeviceDiscoveryComplete += (sender, e) => completion = (CompletionEventData)e;

            List<Installer_NetworkPrinter> printers = Discover("", "192.0.2.12", DeviceDiscoveryType.SingleIP);

            Installer_NetworkPrinter printer = Assert.Single(printers);
            Assert.Equal("OfficeJet 250", printer.ModelName);
            Assert.Equal("00-1b-78-00-00-02", printer.HardwareAddress);
            Assert.Equal("oj250", printer.HostName);
            Assert.Equal("192.0.2.12", printer.IPv4Address);
            Assert.Equal("2001:db8::12;fe80::12", printer.IPv6Addresses);
            // More than two steps, in non-decreasing order, ending at exactly 100.
            Assert.True(steps.Count > 2 && steps.SequenceEqual(steps.OrderBy(s => s)) && steps.Last() == 100);
            Assert.Equal(ReturnStatusType.FinishedOK, completion.Status);
            Assert.True(m_engine.IsDeviceDiscoveryDone);
            Assert.Equal(100, m_engine.DeviceDiscoveryPercentComplete);
        }

        [Theory]
        [InlineData(DeviceDiscoveryType.MulticastIP, "239.255.255.250", "LaserJet Pro 400|OfficeJet 250|DeskJet 2700|Old Printer")]
        [InlineData(DeviceDiscoveryType.HostName, "LJ400.example.com", "LaserJet Pro 400")]
        [InlineData(DeviceDiscoveryType.HardwareAddress, "00:1b:78:00:00:02", "OfficeJet 250")]
        [InlineData(DeviceDiscoveryType.AllDevices, "", "LaserJet Pro 400|OfficeJet 250|DeskJet 2700")]
        public void EachDiscoveryTypeFindsThePrintersThatAnswer(DeviceDiscoveryType type, string input, string models)
        {
            // The extra printer answers only the multicast search, so AllDevices lists the other
            // three; the MAC input in colon form still matches OfficeJet, whose address reads
            // 00-1b-78-00-00-02.
            StartWith(LaserJet, OfficeJet, DeskJet, "model=Old Printer|mac=00:1B:78:00:00:09|hostname=old|ipv4=192.0.2.99");

            List<Installer_NetworkPrinter> printers = Discover("", input, type);

            Assert.Equal(models, string.Join("|", printers.Select(p => p.ModelName)));
        }

        [Fact]
        public void DiscoveryByGuidThroughTheSdk()
        {
            StartWith(LaserJet, OfficeJet);
            var progress = new List<uint>();
            Callback callback = (percent, data, done) => { progress.Add(percent); return true; };

            // The GUID is given in upper case, while the device test reads LaserJet's GUID in
            // lower case, and the search is expected to find exactly one printer.
            Assert.Equal(SdiSdkReturnCode.Success, m_sdk.DiscoverGUID("6F1C2A90-0002", null, callback, IntPtr.Zero));
            Assert.True(m_sdk.IsDiscoveryDone(5000));

            int count;
            m_sdk.GetNumDiscoveredDevices(out count);
            Assert.Equal(1, count);
            Assert.Equal(100u, progress.Last());
            // Keeps the delegate reachable until the checks are done, so it cannot be collected
            // while the SDK may still call it.
            GC.KeepAlive(callback);
        }

        [Fact]
        public void StopDuringASearchKeepsWhatItFound()
        {
            StartWith(LaserJet, OfficeJet);
            var firstStep = new ManualResetEventSlim();
            // Any status event sets the signal, so the stop below lands after the search has made
            // its first step.
            m_engine.StatusEvent += (sender, e) => firstStep.Set();
            Assert.Equal(ReturnStatusType.Started, m_engine.StartDeviceDiscovery("", "", DeviceDiscoveryType.AllDevices));
            Assert.True(firstStep.Wait(5000));

            Assert.Equal(ReturnStatusType.FinishedOK, m_engine.StopDeviceDiscovery());

            // After the stop, the SDK reports the search done at once and a second SDK stop has
            // nothing to stop, while a second engine stop still reports FinishedOK; both printers
            // stay in the list.
            Assert.True(m_sdk.IsDiscoveryDone(0));
            Assert.Equal(SdiSdkReturnCode.NoDiscoveryInProgress, m_sdk.StopDiscoveringDevices());
            Assert.Equal(ReturnStatusType.FinishedOK, m_engine.StopDeviceDiscovery());
            Assert.Equal(2, m_engine.GetDiscoveredDevices().Count);

            var stoppedOnCompletion = new ManualResetEventSlim();
            // Calling StopDeviceDiscovery from inside the completion handler must return; the 5000
            // ms wait fails the test if it hangs instead.
            m_engine.NetworkDeviceDiscoveryComplete += (sender, e) => { m_engine.StopDeviceDiscovery(); stoppedOnCompletion.Set(); };
            Assert.Equal(ReturnStatusType.Started, m_engine.StartDeviceDiscovery("", "", DeviceDiscoveryType.AllDevices));
            Assert.True(stoppedOnCompletion.Wait(5000));
        }

        [Fact]
        public void ModelListKeepsMatchingPrintersOnceEachAndShowsIPv6OnlyOnes()
        {
            StartWith(LaserJet, OfficeJet, DeskJet);
            Assert.Equal(3, Discover(null, "", DeviceDiscoveryType.AllDevices).Count);

            List<Installer_NetworkPrinter> printers = Discover("LaserJet|DeskJet", "", DeviceDiscoveryType.AllDevices);

            Assert.Equal(new[] { "LaserJet Pro 400", "DeskJet 2700" }, printers.Select(p => p.ModelName));
            // Each printer keeps its position in the SDK's list, 0 and 2, not its place in the
            // filtered list, so later index calls reach the right device; the IPv6-only DeskJet
            // shows IPv6 as its IPv4 address.
            Assert.Equal(new[] { 0, 2 }, printers.Select(p => p.Index));
            Assert.Equal("IPv6", printers[1].IPv4Address);
            // Clearing through the SDK empties the engine's list as well.
            Assert.Equal(SdiSdkReturnCode.Success, m_sdk.ClearDiscoveredDevices());
            Assert.Empty(m_engine.GetDiscoveredDevices());
        }

        [Fact]
        public void IPv6AddressesAndDomainNameOfADevice()
        {
            StartWith(LaserJet, OfficeJet);
            List<Installer_NetworkPrinter> printers = Discover("", "", DeviceDiscoveryType.AllDevices);

            Assert.Equal(ReturnStatusType.FinishedOK, m_engine.GetIPv6Addresses(printers[1]));
            Assert.Equal("2001:db8::12;fe80::12", printers[1].IPv6Addresses);
            Assert.Equal(2u, printers[1].numIPv6Addresses);
            Assert.Equal(ReturnStatusType.FinishedOK, m_engine.GetIPv6Addresses(printers[0]));
            Assert.Equal("", printers[0].IPv6Addresses);
            Assert.Equal(0u, printers[0].numIPv6Addresses);
            // An index with no device fails the IPv6 lookup, while the domain lookup still returns
            // the printer, with an empty DomainName.
            Assert.Equal(ReturnStatusType.FinishedFail, m_engine.GetIPv6Addresses(new Installer_NetworkPrinter { Index = 7 }));

            Assert.Equal("example.com", m_engine.RetrieveDomainNameFromDiscoveredDevice(printers[0]).DomainName);
            Assert.Equal("", m_engine.RetrieveDomainNameFromDiscoveredDevice(printers[1]).DomainName);
            Assert.Equal("", m_engine.RetrieveDomainNameFromDiscoveredDevice(new Installer_NetworkPrinter { Index = 7 }).DomainName);
        }

        [Fact]
        public void DiscoveryErrorsFailTheSearch()
        {
            CompletionEventData completion = null;
            m_engine.NetworkDeviceDiscoveryComplete += (sender, e) => completion = (CompletionEventData)e;
            // Run before StartWith, the search fails both in its return value and in the
            // completion event, and the SDK call gives GeneralError.
            Assert.Equal(ReturnStatusType.FinishedFail, m_engine.StartDeviceDiscovery("", "192.0.2.11", DeviceDiscoveryType.SingleIP));
            Assert.Equal(ReturnStatusType.FinishedFail, completion.Status);
            Assert.Equal(SdiSdkReturnCode.GeneralError, m_sdk.DiscoverHostName("lj400", null, null, IntPtr.Zero));

            StartWith(LaserJet);
            Assert.Equal(SdiSdkReturnCode.InvalidIP, m_sdk.DiscoverIP("192.0.2", null, null, IntPtr.Zero));
            Assert.Equal(SdiSdkReturnCode.SyntaxError, m_sdk.DiscoverMAC("00:1B:78", null, null, IntPtr.Zero));
            Assert.Equal(SdiSdkReturnCode.SyntaxError, m_sdk.StartDiscoveringDevices(null, null, IntPtr.Zero, 1, 7, 16, 32));
            // With SDISDK_FIREWALL set, a host name search fails with NetworkError; the variable
            // is cleared right after so later checks run without it.
            Environment.SetEnvironmentVariable("SDISDK_FIREWALL", "1");
            Assert.Equal(ReturnStatusType.FinishedFail, m_engine.StartDeviceDiscovery("", "lj400", DeviceDiscoveryType.HostName));
            Assert.Equal(SdiSdkReturnCode.NetworkError, m_sdk.DiscoverHostName("lj400", null, null, IntPtr.Zero));
            Environment.SetEnvironmentVariable("SDISDK_FIREWALL", null);

            Assert.Equal(ReturnStatusType.Started, m_engine.StartDeviceDiscovery("", "lj400", DeviceDiscoveryType.HostName));
            // The host name search is still running, so a second start is refused with
            // FinishedFail.
            Assert.Equal(ReturnStatusType.FinishedFail, m_engine.StartDeviceDiscovery("", "", DeviceDiscoveryType.AllDevices));
        }
    }
}
