/*
 * Holds shared DNS state: the backed-up server list for each adapter and the public addresses
 * treated as default.
 */
using System.Collections.Generic;

namespace SebWindowsServiceWCF
{
    public static class dnsSettings
    {
        public static Dictionary<string, string[]> originalDns = new Dictionary<string, string[]>();

        
        public static readonly string[] DefaultPublicDns = { "8.8.8.8", "1.1.1.1" };
    }
}
