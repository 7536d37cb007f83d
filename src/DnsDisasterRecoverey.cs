/*
 * Records each IP-enabled adapter's DNS server list in the shared dnsSettings.originalDns map,
 * keyed by adapter description, and later writes those lists back through WMI. BackupLocalDns must
 * run before RestoreOriginalDns, because restore skips any adapter without a stored entry. A list
 * that is absent or made only of addresses in dnsSettings.DefaultPublicDns is stored as the single
 * marker "AUTO", which restore turns into a null search order for automatic DNS. After the
 * adapters are handled, the DNS client service is started and its cache flushed.
 */
using System;
using System.Management;
using System.Linq;

using SebWindowsServiceWCF.ServiceImplementations;
using System.Diagnostics;

namespace SebWindowsServiceWCF
{
    public static class dnsDisasterRecoverey
    {

        public static void BackupLocalDns()
        {
            using ManagementObjectSearcher query = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = True");
            using ManagementObjectCollection results = query.Get();

            foreach (ManagementObject result in results)
            {
                using ManagementObject adapter = result;
                // The description is the dictionary key, so two adapters with the same description
                // share one entry and the later one overwrites it.
                string adapterName = adapter["Description"].ToString();
                string[] dnsServers = adapter["DNSServerSearchOrder"] as string[];

           
                if (dnsServers == null || IsDefaultDns(dnsServers))
                {
                    dnsSettings.originalDns[adapterName] = new string[] { "AUTO" };
                }
                else
                {
                    dnsSettings.originalDns[adapterName] = dnsServers;
                }
            }
        }


        public static void RestoreOriginalDns()
        {
            Logger.Log("Restoring original DNS settings...");

            using ManagementObjectSearcher query = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = True");
            using ManagementObjectCollection results = query.Get();

            foreach (ManagementObject result in results)
            {
                using ManagementObject adapter = result;
                // This must match the key used in BackupLocalDns, so an adapter whose description
                // changed since the backup is skipped.
                string adapterName = adapter["Description"].ToString();

                if (!dnsSettings.originalDns.ContainsKey(adapterName))
                {
                    Logger.Log($"No backup DNS found for '{adapterName}', skipping...");
                    continue;
                }

                string[] dns = dnsSettings.originalDns[adapterName];

                try
                {
                    // The "AUTO" marker from BackupLocalDns leads to a null DNSServerSearchOrder
                    // passed to SetDNSServerSearchOrder, which the log records as a return to
                    // automatic DHCP DNS.
                    if (dns.Length == 1 && dns[0] == "AUTO")
                    {
                      
                        using ManagementBaseObject setDns = adapter.GetMethodParameters("SetDNSServerSearchOrder");
                        setDns["DNSServerSearchOrder"] = null; 
                        using ManagementBaseObject output = adapter.InvokeMethod("SetDNSServerSearchOrder", setDns, null);

                        Logger.Log($"Restored '{adapterName}' to automatic DNS (DHCP).");
                    }
                    else if (IsDefaultDns(dns))
                    {
                        // A list made only of default public servers is not written back.
                        Logger.Log($"Skipped restoring default DNS (8.8.8.8 / 1.1.1.1) for '{adapterName}', leaving on auto.");
                    }
                    else
                    {
                     
                        using ManagementBaseObject setDns = adapter.GetMethodParameters("SetDNSServerSearchOrder");
                        setDns["DNSServerSearchOrder"] = dns;
                        using ManagementBaseObject output = adapter.InvokeMethod("SetDNSServerSearchOrder", setDns, null);

                        Logger.Log($"Restored '{adapterName}' DNS to: {string.Join(", ", dns)}");
                    }
                }
                catch (Exception ex)
                {
                    // A failure on one adapter is logged, and the loop goes on to the next
                    // adapter.
                    Logger.Log($"Failed to restore DNS for {adapterName}: {ex.Message}");
                }
            }

           
            // This runs once all adapters are processed, and each command is awaited before the
            // next, so the cache flush comes after the service start.
            try
            {
                var restartDns = new ProcessStartInfo
                {
                    FileName = "net",
                    Arguments = "start dnscache",
                    UseShellExecute = false,
                    Verb = "runas",
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden
                };
                using Process restartProcess = Process.Start(restartDns);
                restartProcess.WaitForExit();

                var flushDns = new ProcessStartInfo
                {
                    FileName = "ipconfig",
                    Arguments = "/flushdns",
                    UseShellExecute = false,
                    Verb = "runas",
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden
                };
                using Process flushProcess = Process.Start(flushDns);
                flushProcess.WaitForExit();
                Logger.Log("Flushed DNS cache.");
            }
            catch (Exception ex)
            {
                Logger.Log("Warning: Could not flush DNS cache - " + ex.Message);
            }
        }

        /// <summary>
        /// Returns true for null or empty input, and for a list whose every trimmed entry matches
        /// an address in DefaultPublicDns, ignoring case. A single non-matching entry gives false.
        /// </summary>
        public static bool IsDefaultDns(string[] dns)
        {
            if (dns == null || dns.Length == 0)
                return true;

            foreach (string entry in dns)
            {
                string trimmed = entry.Trim();
                if (!Array.Exists(dnsSettings.DefaultPublicDns, def => string.Equals(def, trimmed, StringComparison.OrdinalIgnoreCase)))
                {
                    return false;
                }
            }
            return true;
        }

    }
}
