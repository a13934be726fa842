// Stand-in for WMI (System.Management), which Mono does not implement. It holds only what
// utility.getID calls, and serves only the class win32_processor: one instance whose ProcessorId
// is this machine's own id, the first 16 hex digits of /etc/machine-id in upper case.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementClass
    {
        private string path;

        public ManagementClass(string path)
        {
            this.path = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            if (!path.Equals("win32_processor", StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException("not served by the stand-in: " + path);
            }
            string id = File.ReadAllText("/etc/machine-id").Trim().Substring(0, 16).ToUpperInvariant();
            ManagementObject processor = new ManagementObject();
            processor.Properties["ProcessorId"] = new PropertyData { Value = id };
            return new ManagementObjectCollection { items = new[] { processor } };
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        internal ManagementObject[] items;

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class ManagementObject
    {
        public Dictionary<string, PropertyData> Properties { get; } = new Dictionary<string, PropertyData>(StringComparer.OrdinalIgnoreCase);
    }

    public class PropertyData
    {
        public object Value { get; set; }
    }
}
