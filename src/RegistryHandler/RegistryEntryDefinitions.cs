using System;

namespace SebWindowsServiceWCF.RegistryHandler
{
    /// <summary>
    /// Every subclass in this namespace defines one <see cref="RegistryEntry"/>: the path, value name and expected type.
    /// </summary>
    public class RegRemoteAssistance : RegistryEntry
    {
        /// <summary>
        /// Configures registry path, name, and type of the Remote Assistance setting.
        /// </summary>
        public RegRemoteAssistance(string SID)
            : base(SID)
        {
            RegistryPath = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\Remote Assistance";
            DataItemName = "fAllowToGetHelp";
            DataType = typeof(int);
        }
    }
    /// <summary>
    /// Machine-wide policy value under HKLM, so the SID passed to the base is not part of this
    /// path.
    /// </summary>
    public class RegDisableScreenProjecting : RegistryEntry
    {
        /// <summary>
        /// Configures registry path, name, and type of the projection-to-PC policy.
        /// </summary>
        public RegDisableScreenProjecting(string SID)
            : base(SID)
        {
            RegistryPath = @"HKEY_LOCAL_MACHINE\SOFTWARE\Policies\Microsoft\Windows\Connect";
            DataItemName = "AllowProjectionToPC";
            DataType = typeof(int);
        }
    }

    /// <summary>
    /// Quick action entry for Bluetooth; the value is an int named "Type" under the action's key.
    /// </summary>
    public class RegDisableBlueToothService : RegistryEntry
    {
        /// <summary>
        /// Configures registry path, name, and type of the Bluetooth quick action.
        /// </summary>
        public RegDisableBlueToothService(string SID)
            : base(SID)
        {
            RegistryPath = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\ActionCenter\Quick Actions\All\SystemSettings_Device_BluetoothQuickAction";
            DataItemName = "Type";
            
            DataType = typeof(int);
        }
    }

    /// <summary>
    /// Machine-wide timeout value under the Control key, stored as an int.
    /// </summary>
    public class RegIncreaseServicePipeTimeOut : RegistryEntry
    {
        /// <summary>
        /// Configures registry path, name, and type of the service pipe timeout.
        /// </summary>
        public RegIncreaseServicePipeTimeOut(string SID)
            : base(SID)
        {
            RegistryPath = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control";
            DataItemName = "ServicesPipeTimeout";

            DataType = typeof(int);
        }
    }

    /// <summary>
    /// Per-user Chrome policy; unlike the other entries, the path lives under HKEY_USERS and
    /// depends on SID.
    /// </summary>
    public class RegSameSiteCookieBehaviorEnabled : RegistryEntry
    {
        
        public RegSameSiteCookieBehaviorEnabled(string SID)
            : base(SID)
        {
            // SID is inserted as given, so it must be the user's SID string for the path to point
            // at that user's hive.
            RegistryPath = $@"HKEY_USERS\{SID}\Software\Policies\Google\Chrome";
            DataItemName = "LegacySameSiteCookieBehaviorEnabled";

            DataType = typeof(int);
        }
    }
}
