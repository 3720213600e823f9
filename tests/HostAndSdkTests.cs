/*
 * Checks the engine's host checks, the SDK's startup, logging and shutdown statuses, and the
 * address, name, mask and port-name validators.
 */
using System;
using System.Net.Sockets;
using IXVEVO.CommonTypes.CSI;
using IXVEVO.ConnectManager.CSI;
using Xunit;

namespace IXVEVO.ConnectManager.Tests
{
    public class HostAndSdkTests : SdkTestBase
    {
        [Fact]
        public void HostChecksFollowThisComputerAndTheFirewallSetting()
        {
            // IsFireWallEnabled follows SDISDK_FIREWALL at each read; the variable is cleared
            // again so later tests see it unset.
            Environment.SetEnvironmentVariable("SDISDK_FIREWALL", "1");
            Assert.True(m_engine.IsFireWallEnabled);
            Environment.SetEnvironmentVariable("SDISDK_FIREWALL", null);
            Assert.False(m_engine.IsFireWallEnabled);
            // The IP checks are expected to match what Socket reports for this computer.
            Assert.Equal(Socket.OSSupportsIPv4, m_engine.IsIPv4Available);
            Assert.Equal(Socket.OSSupportsIPv6, m_engine.IsIPv6Available);
        }

        [Fact]
        public void SdkStartsLogsAndShutsDown()
        {
            // The logging level can be set before startup, and None is accepted after it.
            Assert.Equal(ReturnStatusType.FinishedOK, m_engine.SdiSdkSetLoggingLevel(SdiSdkLoggingLevel.Verbose));
            Assert.Equal(ReturnStatusType.FinishedOK, m_engine.SdiSdkStartup(false));
            Assert.Equal(ReturnStatusType.FinishedOK, m_engine.SdiSdkSetLoggingLevel(SdiSdkLoggingLevel.None));
            Assert.Equal(ReturnStatusType.FinishedOK, m_engine.SdiSdkShutdown(false));
        }

        [Fact]
        public void SdkRefusesShutdownBeforeStartupAndAnUnknownLoggingLevel()
        {
            // Shutdown before any startup and an undefined level such as 99 both give
            // FinishedFailError rather than FinishedFail.
            Assert.Equal(ReturnStatusType.FinishedFailError, m_engine.SdiSdkShutdown(false));
            Assert.Equal(ReturnStatusType.FinishedFailError, m_engine.SdiSdkSetLoggingLevel((SdiSdkLoggingLevel)99));
        }

        [Fact]
        public void AddressAndNameChecksTellGoodFromBad()
        {
            Assert.True(m_engine.IsValidIPAddress("192.0.2.10"));
            Assert.False(m_engine.IsValidIPAddress("192.0.2.300"));
            Assert.True(m_engine.IsValidIPv6Address("2001:db8::10"));
            Assert.False(m_engine.IsValidIPv6Address("2001:db8::g"));
            Assert.True(m_engine.IsValidIPHostname("printer-1.example.com"));
            Assert.False(m_engine.IsValidIPHostname("printer-.example.com"));
            Assert.True(m_engine.IsValidMACAddress("00:1B:78:aa:bb:01"));
            Assert.False(m_engine.IsValidMACAddress("00:1B:78:aa:bb"));
            Assert.Equal(SdiSdkReturnCode.Success, m_sdk.IsValidSubnetMask("255.255.252.0"));
            Assert.Equal(SdiSdkReturnCode.SyntaxError, m_sdk.IsValidSubnetMask("255.0.255.0"));
            Assert.Equal(SdiSdkReturnCode.Success, m_sdk.IsValidPortName("IP_192.0.2.10"));
            Assert.Equal(SdiSdkReturnCode.SyntaxError, m_sdk.IsValidPortName("IP/192.0.2.10"));
        }
    }
}
