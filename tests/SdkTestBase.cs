using System;
using System.Collections.Generic;
using IXVEVO.CommonTools.CSI;
using IXVEVO.ConnectManager.CSI;

namespace IXVEVO.ConnectManager.Tests
{
    /// <summary>
    /// Creates the real marshaller and engine, as the installer does, with the caller's logger and
    /// service control; shuts the SDK down after each test.
    /// </summary>
    public abstract class SdkTestBase : IDisposable, ILogger, IServiceManipulator
    {
        protected readonly SdiSdkMarshaller m_sdk;
        protected readonly NetworkConnectEngine m_engine;
        protected bool m_spoolerRuns = true;
        protected readonly List<string> m_errors = new List<string>();

        protected SdkTestBase()
        {
            Environment.SetEnvironmentVariable("SDISDK_FIREWALL", null);
            m_sdk = new SdiSdkMarshaller(this);
            m_engine = new NetworkConnectEngine(this, m_sdk, this);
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
            m_errors.Add(message);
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
