// Stand-in for WMI (System.Management), which these Linux machines lack. It holds the members that
// HWHelper calls, over instances that a caller adds in memory with ManagementClass.AddInstance.
// They hold no WMI connection, so Dispose has nothing to release.
using System;
using System.Collections;
using System.Collections.Generic;

namespace System.Management
{
    /// <summary>
    /// A WMI class: its instances are the ones added under its name.
    /// </summary>
    public class ManagementClass : IDisposable
    {
        private static readonly Dictionary<string, List<ManagementObject>> instances_ =
            new Dictionary<string, List<ManagementObject>>(StringComparer.OrdinalIgnoreCase);

        private readonly string className_;

        public ManagementClass(string path)
        {
            className_ = path;
        }

        /// <summary>
        /// Adds an instance of the WMI class className with the given property values.
        /// </summary>
        public static void AddInstance(string className, IDictionary<string, object> properties)
        {
            lock (instances_)
            {
                List<ManagementObject> instances;
                if (instances_.TryGetValue(className, out instances) == false)
                {
                    instances = instances_[className] = new List<ManagementObject>();
                }

                instances.Add(new ManagementObject(properties));
            }
        }

        /// <summary>
        /// The instances added so far, in the order they were added; none for an unknown class.
        /// </summary>
        public ManagementObjectCollection GetInstances()
        {
            lock (instances_)
            {
                List<ManagementObject> instances;
                if (instances_.TryGetValue(className_, out instances) == false)
                {
                    return new ManagementObjectCollection(new ManagementObject[0]);
                }

                return new ManagementObjectCollection(instances.ToArray());
            }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The instances of a WMI class, as GetInstances found them.
    /// </summary>
    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly ManagementObject[] instances_;

        internal ManagementObjectCollection(ManagementObject[] instances)
        {
            instances_ = instances;
        }

        public IEnumerator GetEnumerator()
        {
            return instances_.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// One instance of a WMI class.
    /// </summary>
    public class ManagementObject : IDisposable
    {
        private readonly Dictionary<string, object> properties_;

        internal ManagementObject(IDictionary<string, object> properties)
        {
            properties_ = new Dictionary<string, object>(properties, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A property the instance doesn't have throws, as WMI does.
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                object value;
                if (properties_.TryGetValue(propertyName, out value) == false)
                {
                    throw new KeyNotFoundException("Not found: " + propertyName);
                }

                return value;
            }
        }

        public void Dispose()
        {
        }
    }
}
