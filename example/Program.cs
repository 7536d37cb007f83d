using System;
using System.Collections.Generic;
using SebWindowsServiceWCF.RegistryHandler;

namespace SebWindowsServiceWCF.Example
{
    /// <summary>
    /// Does a caller's part: backs up the adapters' DNS, restores it on Enter, then shows the
    /// registry entries for the SID given as the first argument.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            dnsDisasterRecoverey.BackupLocalDns();
            foreach (KeyValuePair<string, string[]> backup in dnsSettings.originalDns)
            {
                Console.WriteLine($"{backup.Key}: {string.Join(", ", backup.Value)}");
            }

            Console.WriteLine("Change the adapters' DNS if you like, then press Enter to restore it.");
            Console.ReadLine();
            dnsDisasterRecoverey.RestoreOriginalDns();

            string sid = args[0];
            RegistryEntry[] entries =
            {
                new RegRemoteAssistance(sid), new RegDisableScreenProjecting(sid), new RegDisableBlueToothService(sid),
                new RegIncreaseServicePipeTimeOut(sid), new RegSameSiteCookieBehaviorEnabled(sid)
            };
            foreach (RegistryEntry entry in entries)
            {
                Console.WriteLine($"{entry.RegistryPath} | {entry.DataItemName} | {entry.DataType}");
            }
        }
    }
}
