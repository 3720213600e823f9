/*
 * Base class for xUnit tests that drive the real SDK marshaller and connect engine. The class
 * itself serves as their logger, which discards every message, and as their service control, which
 * answers from a flag. Tests call StartWith to point the SDK at a devices file, Discover to run a
 * discovery to completion and take its results, and Read to fetch strings through SDK text
 * getters. Dispose shuts the SDK down after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using IXVEVO.CommonTools.CSI;
using IXVEVO.CommonTypes.CSI;
using IXVEVO.ConnectManager.CSI;
using Xunit;

namespace IXVEVO.ConnectManager.Tests
{
    /// <summary>
    /// Creates the real marshaller and engine, as the installer does, with the caller's logger and
    /// service control; shuts the SDK down after each test.
    /// </summary>
    public abstract class SdkTestBase : IDisposable, ILogger, IServiceManipulator
    {
        /// <summary>
        /// Sample device records, one per line of the devices file, written as key=value fields
        /// separated by '|'; they differ in MAC address format and address families.
        /// </summary>
        protected const string LaserJet = "model=LaserJet Pro 400|manufacturer=IXVEVO|mac=00:1B:78:00:00:01|hostname=lj400"
            + "|ipv4=192.0.2.11|subnet=255.255.255.0|gateway=192.0.2.1|ipv4domain=example.com|ipv6domain=v6.example.com"
            + "|guid=6f1c2a90-0001|deviceid=MFG:IXVEVO;MDL:LaserJet Pro 400;|jdmodel=J8031A|pmlmodel=CE516A"
            + "|ports=2|port=9100|source=1|discovery=1|scope=2|community=public|password=secret";
        protected const string OfficeJet = "model=OfficeJet 250|mac=00-1b-78-00-00-02|hostname=oj250|ipv4=192.0.2.12"
            + "|ipv6=2001:db8::12;fe80::12|guid=6f1c2a90-0002|discovery=4";
        protected const string DeskJet = "model=DeskJet 2700|mac=001B78000003|hostname=dj2700|ipv6=2001:db8::13|discovery=2";

        protected readonly SdiSdkMarshaller m_sdk;
        protected readonly NetworkConnectEngine m_engine;
        /// <summary>
        /// A test can set this false so that MakeSureServiceIsRunning reports the service as not
        /// running.
        /// </summary>
        protected bool m_spoolerRuns = true;

        protected delegate SdiSdkReturnCode TextGetter(int index, StringBuilder text, uint size, out uint sizeCopied);

        protected SdkTestBase()
        {
            // Environment variables are process-wide, so clearing this keeps a value set by an
            // earlier test from carrying over.
            Environment.SetEnvironmentVariable("SDISDK_FIREWALL", null);
            m_sdk = new SdiSdkMarshaller(this);
            m_engine = new NetworkConnectEngine(this, m_sdk, this);
        }

        /// <summary>
        /// Writes the stand-in network's devices file and starts the SDK on it.
        /// </summary>
        protected void StartWith(params string[] printers)
        {
            // Each call writes a new temp file with one record per line and publishes its path
            // through SDISDK_DEVICES before startup.
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, printers);
            Environment.SetEnvironmentVariable("SDISDK_DEVICES", path);
            Assert.Equal(ReturnStatusType.FinishedOK, m_engine.SdiSdkStartup(false));
        }

        /// <summary>
        /// Runs a discovery through the engine to its end and returns the devices of the model list.
        /// </summary>
        protected List<Installer_NetworkPrinter> Discover(string models, string input, DeviceDiscoveryType type)
        {
            var completed = new ManualResetEventSlim();
            EventHandler handler = (sender, e) => completed.Set();
            // The completion event and IsDiscoveryDone are each awaited for up to 5 seconds, so
            // results are read only after both report the end; the handler is then removed so a
            // later Discover call does not keep it.
            m_engine.NetworkDeviceDiscoveryComplete += handler;
            Assert.Equal(ReturnStatusType.Started, m_engine.StartDeviceDiscovery(models, input, type));
            Assert.True(completed.Wait(5000));
            Assert.True(m_sdk.IsDiscoveryDone(5000));
            m_engine.NetworkDeviceDiscoveryComplete -= handler;
            return m_engine.GetDiscoveredDevices();
        }

        /// <summary>
        /// Reads a text through one of the SDK's getters.
        /// </summary>
        protected string Read(TextGetter getter, int index)
        {
            var text = new StringBuilder(100);
            uint sizeCopied;
            Assert.Equal(SdiSdkReturnCode.Success, getter(index, text, 100, out sizeCopied));
            // The reported size includes the terminating null, so a 5-character text must report
            // 6.
            Assert.Equal((uint)text.Length + 1, sizeCopied);
            return text.ToString();
        }

        public void Dispose()
        {
            m_sdk.Shutdown(false);
        }

        public void LogInfo(string message, LogCat category)
        {
        }

        public void LogError(string message, LogCat category)
        {
        }

        public void LogVerbose(string message, LogCat category, LogVerb verbosity)
        {
        }

        public bool MakeSureServiceIsRunning(string serviceName, int timeoutSeconds, int retries)
        {
            return m_spoolerRuns;
        }
    }
}
