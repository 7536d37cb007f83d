// Stand-in for the Windows Management Instrumentation (WMI) client, for machines without WMI.
// Its instances come from the JSON file named by the environment variable WMI_STANDIN_FILE:
// an object keyed by WMI class name, each an array of instances.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace System.Management
{
    // The stand-in holds no handles, so each Dispose has nothing to release.
    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string query;

        public ManagementObjectSearcher(string query)
        {
            this.query = query;
        }

        /// <summary>
        /// Answers "SELECT * FROM class WHERE property = value", comparing as text with case ignored.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            string file = Environment.GetEnvironmentVariable("WMI_STANDIN_FILE");
            JsonNode root = JsonNode.Parse(File.ReadAllText(file));
            Match match = Regex.Match(query, @"^SELECT \* FROM (\w+) WHERE (\w+) = (.+)$", RegexOptions.IgnoreCase);
            string property = match.Groups[2].Value, value = match.Groups[3].Value.Trim();

            return new ManagementObjectCollection(root[match.Groups[1].Value].AsArray()
                .Where(instance => string.Equals(instance[property]?.ToString(), value, StringComparison.OrdinalIgnoreCase))
                .Select(instance => new ManagementObject(instance.AsObject(), root, file))
                .ToList());
        }

        public void Dispose() { }
    }

    public class ManagementObjectCollection : IEnumerable<ManagementObject>, IDisposable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public IEnumerator<ManagementObject> GetEnumerator() => objects.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose() { }
    }

    public class ManagementBaseObject : IDisposable
    {
        internal readonly JsonObject properties;

        internal ManagementBaseObject(JsonObject properties)
        {
            this.properties = properties;
        }

        /// <summary>
        /// An array comes back as string[], null as null, anything else as its text.
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                JsonNode node = properties[propertyName];
                return node is JsonArray array ? array.Select(item => item?.ToString()).ToArray() : node?.ToString();
            }
            set { properties[propertyName] = JsonSerializer.SerializeToNode(value); }
        }

        public void Dispose() { }
    }

    public class ManagementObject : ManagementBaseObject
    {
        private readonly JsonNode root;
        private readonly string file;

        internal ManagementObject(JsonObject properties, JsonNode root, string file)
            : base(properties)
        {
            this.root = root;
            this.file = file;
        }

        public ManagementBaseObject GetMethodParameters(string methodName)
        {
            return new ManagementBaseObject(new JsonObject());
        }

        /// <summary>
        /// Only SetDNSServerSearchOrder is known: it stores the new list (null for DHCP), writes the file back
        /// and answers ReturnValue 0.
        /// </summary>
        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, object options)
        {
            if (methodName != "SetDNSServerSearchOrder")
                throw new NotSupportedException(methodName);

            this["DNSServerSearchOrder"] = inParameters["DNSServerSearchOrder"];
            File.WriteAllText(file, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
            return new ManagementBaseObject(new JsonObject { ["ReturnValue"] = 0 });
        }
    }
}
