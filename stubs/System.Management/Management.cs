// Stand-in for the Windows Management Instrumentation (WMI) client, for machines without WMI.
// Its instances come from the JSON file named by the environment variable WMI_STANDIN_FILE:
// an object keyed by WMI class name, each an array of instances.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObjectSearcher
    {
        private readonly string query;

        public ManagementObjectSearcher(string query)
        {
            this.query = query;
        }

        /// <summary>
        /// Answers "SELECT * FROM class WHERE property = value", comparing as text with case ignored.
        /// </summary>
        public IEnumerable<ManagementObject> Get()
        {
            string file = Environment.GetEnvironmentVariable("WMI_STANDIN_FILE");
            JsonNode root = JsonNode.Parse(File.ReadAllText(file));
            Match match = Regex.Match(query, @"^SELECT \* FROM (\w+) WHERE (\w+) = (.+)$", RegexOptions.IgnoreCase);
            string property = match.Groups[2].Value, value = match.Groups[3].Value.Trim();

            return root[match.Groups[1].Value].AsArray()
                .Where(instance => string.Equals(instance[property]?.ToString(), value, StringComparison.OrdinalIgnoreCase))
                .Select(instance => new ManagementObject(instance.AsObject(), root, file))
                .ToList();
        }
    }

    public class ManagementBaseObject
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
        /// Only SetDNSServerSearchOrder is known: it stores the new list (null for DHCP) and writes the file back.
        /// </summary>
        public void InvokeMethod(string methodName, ManagementBaseObject inParameters, object options)
        {
            if (methodName != "SetDNSServerSearchOrder")
                throw new NotSupportedException(methodName);

            this["DNSServerSearchOrder"] = inParameters["DNSServerSearchOrder"];
            File.WriteAllText(file, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
