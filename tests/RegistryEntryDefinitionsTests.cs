using SebWindowsServiceWCF.RegistryHandler;
using Xunit;

namespace SebWindowsServiceWCF.Tests
{
    public class RegistryEntryDefinitionsTests
    {
        private const string SID = "S-1-5-21-1004336348-1177238915-682003330-1001";

        [Fact]
        public void EachDefinitionGivesItsPathNameAndTypeWithTheSidOnlyInTheChromePolicy()
        {
            RegistryEntry[] entries =
            {
                new RegRemoteAssistance(SID), new RegDisableScreenProjecting(SID), new RegDisableBlueToothService(SID),
                new RegIncreaseServicePipeTimeOut(SID), new RegSameSiteCookieBehaviorEnabled(SID)
            };
            string[] names = { "fAllowToGetHelp", "AllowProjectionToPC", "Type", "ServicesPipeTimeout", "LegacySameSiteCookieBehaviorEnabled" };

            for (int i = 0; i < entries.Length; i++)
            {
                Assert.Equal(names[i], entries[i].DataItemName);
                Assert.Equal(typeof(int), entries[i].DataType);
                // Only the Chrome policy sits under the user's HKEY_USERS hive; the other four are
                // machine-wide and ignore the SID.
                Assert.Equal(i == 4, entries[i].RegistryPath.Contains(SID));
            }
            // Screen projecting lives under the machine Connect policy key.
            Assert.Equal(@"HKEY_LOCAL_MACHINE\SOFTWARE\Policies\Microsoft\Windows\Connect", entries[1].RegistryPath);
            Assert.Equal($@"HKEY_USERS\{SID}\Software\Policies\Google\Chrome", entries[4].RegistryPath);
        }
    }
}
