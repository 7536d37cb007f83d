using System;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

// dnsSettings.originalDns, the environment and the log file are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SebWindowsServiceWCF.Tests
{
    public class DnsDisasterRecovereyTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own adapters file.
        /// </summary>
        private readonly string adaptersFile = Path.GetTempFileName();
        private readonly string logFile = Path.Combine(AppContext.BaseDirectory, "service.log");

        public DnsDisasterRecovereyTests()
        {
            // Restore writes its changes into this file, and Adapter reads them back from it.
            Environment.SetEnvironmentVariable("WMI_STANDIN_FILE", adaptersFile);
            dnsSettings.originalDns.Clear();
            // Deleted so the log assertions see only this test's output.
            File.Delete(logFile);
        }

        private void WriteAdapters(string adapters)
        {
            File.WriteAllText(adaptersFile, "{\"Win32_NetworkAdapterConfiguration\": [" + adapters + "]}");
        }

        private JsonNode Adapter(int index)
        {
            return JsonNode.Parse(File.ReadAllText(adaptersFile))["Win32_NetworkAdapterConfiguration"][index];
        }

        /// <summary>
        /// Restores with PATH set as given, so net and ipconfig are found or not, then puts PATH back.
        /// </summary>
        private static void RestoreWithPath(string searchPath)
        {
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", searchPath);
            try
            {
                dnsDisasterRecoverey.RestoreOriginalDns();
            }
            finally
            {
                // PATH is process-wide, so it is put back even when the restore throws.
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        [Fact]
        public void BackupRecordsOwnServersAndAutoForNullOrDefaultsOfIpEnabledAdaptersOnly()
        {
            WriteAdapters(@"
                {""Description"": ""Ethernet"", ""IPEnabled"": true, ""DNSServerSearchOrder"": [""10.1.1.1"", ""10.1.1.2""]},
                {""Description"": ""Wi-Fi"", ""IPEnabled"": true, ""DNSServerSearchOrder"": null},
                {""Description"": ""VPN"", ""IPEnabled"": true, ""DNSServerSearchOrder"": [""8.8.8.8"", ""1.1.1.1""]},
                {""Description"": ""Bluetooth"", ""IPEnabled"": false, ""DNSServerSearchOrder"": [""10.9.9.9""]}");

            dnsDisasterRecoverey.BackupLocalDns();

            Assert.Equal(new[] { "10.1.1.1", "10.1.1.2" }, dnsSettings.originalDns["Ethernet"]);
            Assert.Equal(new[] { "AUTO" }, dnsSettings.originalDns["Wi-Fi"]);
            // Both servers are public defaults, so VPN is recorded as AUTO like a null list.
            Assert.Equal(new[] { "AUTO" }, dnsSettings.originalDns["VPN"]);
            Assert.False(dnsSettings.originalDns.ContainsKey("Bluetooth"));
        }

        [Fact]
        public void RestorePutsBackupBackSkipsMissingAndDefaultOnlyBackupsAndFlushes()
        {
            WriteAdapters(@"
                {""Description"": ""Ethernet"", ""IPEnabled"": true, ""DNSServerSearchOrder"": [""10.1.1.1"", ""10.1.1.2""]},
                {""Description"": ""Wi-Fi"", ""IPEnabled"": true, ""DNSServerSearchOrder"": null}");
            dnsDisasterRecoverey.BackupLocalDns();
            dnsSettings.originalDns["VPN"] = new[] { " 8.8.8.8" };
            WriteAdapters(@"
                {""Description"": ""Ethernet"", ""IPEnabled"": true, ""DNSServerSearchOrder"": [""127.0.0.1""]},
                {""Description"": ""Wi-Fi"", ""IPEnabled"": true, ""DNSServerSearchOrder"": [""127.0.0.1""]},
                {""Description"": ""VPN"", ""IPEnabled"": true, ""DNSServerSearchOrder"": [""127.0.0.2""]},
                {""Description"": ""USB"", ""IPEnabled"": true, ""DNSServerSearchOrder"": [""127.0.0.3""]}");
            // Four levels up from the build output; the stub net and ipconfig come first on PATH
            // so the flush succeeds.
            string stubs = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/bin"));
            RestoreWithPath(stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));

            Assert.Equal("[\"10.1.1.1\",\"10.1.1.2\"]", Adapter(0)["DNSServerSearchOrder"].ToJsonString());
            // An AUTO backup restores to a null search order.
            Assert.Null(Adapter(1)["DNSServerSearchOrder"]);
            Assert.Equal("[\"127.0.0.2\"]", Adapter(2)["DNSServerSearchOrder"].ToJsonString());
            // USB has no backup and keeps its current servers.
            Assert.Equal("[\"127.0.0.3\"]", Adapter(3)["DNSServerSearchOrder"].ToJsonString());
            string log = File.ReadAllText(logFile);
            Assert.Contains("No backup DNS found for 'USB', skipping...", log);
            Assert.Contains("Flushed DNS cache.", log);
        }

        [Fact]
        public void RestoreLogsWarningWhenDnsCacheCannotBeFlushed()
        {
            // An empty adapter list still reaches the flush step.
            WriteAdapters("");
            // Only the temp directory is searched, so ipconfig is not found and the flush fails.
            RestoreWithPath(Path.GetTempPath());

            Assert.Contains("Warning: Could not flush DNS cache - ", File.ReadAllText(logFile));
        }

        [Theory]
        [InlineData(null, true)]
        [InlineData(new[] { " 8.8.8.8 ", "1.1.1.1" }, true)]
        [InlineData(new[] { "8.8.8.8", "10.1.1.1" }, false)]
        public void IsDefaultDnsHoldsForNullOrOnlyPublicDefaults(string[] dns, bool expected)
        {
            Assert.Equal(expected, dnsDisasterRecoverey.IsDefaultDns(dns));
        }
    }
}
