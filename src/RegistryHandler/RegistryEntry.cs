using System;

namespace SebWindowsServiceWCF.RegistryHandler
{
    /// <summary>
    /// One registry value for a user: where it lives, its name and its expected type.
    /// </summary>
    public abstract class RegistryEntry
    {
        /// <summary>
        /// Takes the user's SID; the subclasses whose path depends on the user build it from it.
        /// </summary>
        protected RegistryEntry(string SID)
        {
        }

        public string RegistryPath { get; protected set; }

        public string DataItemName { get; protected set; }

        public Type DataType { get; protected set; }
    }
}
