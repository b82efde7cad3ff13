using System;
using System.Collections;
using System.Management;

namespace PelveNex.SystemInfos.ROOT.CIMV2
{
    /// <summary>
    /// Strongly typed wrapper over the WMI class root\CIMV2:Win32_Processor, in the form the
    /// management class generator gives, with only the properties the collectors read.
    /// </summary>
    public class Processor
    {
        private const string CreatedWmiNamespace = "root\\CIMV2";
        private const string CreatedClassName = "Win32_Processor";

        private readonly ManagementBaseObject curObj;

        public Processor(ManagementBaseObject theObject)
        {
            curObj = theObject;
        }

        public string Name
        {
            get { return (string)curObj["Name"]; }
        }

        /// <summary>
        /// Maximum speed in MHz; 0 when WMI reports none.
        /// </summary>
        public uint MaxClockSpeed
        {
            get { return curObj["MaxClockSpeed"] == null ? 0 : (uint)curObj["MaxClockSpeed"]; }
        }

        public uint NumberOfCores
        {
            get { return curObj["NumberOfCores"] == null ? 0 : (uint)curObj["NumberOfCores"]; }
        }

        /// <summary>
        /// Queries every instance of Win32_Processor; the WMI errors are thrown to the caller.
        /// </summary>
        public static ProcessorCollection GetInstances()
        {
            var searcher = new ManagementObjectSearcher(new ManagementScope(CreatedWmiNamespace), new SelectQuery(CreatedClassName));
            return new ProcessorCollection(searcher.Get());
        }

        public class ProcessorCollection : ICollection
        {
            private readonly ManagementObjectCollection privColObj;

            public ProcessorCollection(ManagementObjectCollection objCollection)
            {
                privColObj = objCollection;
            }

            public int Count
            {
                get { return privColObj.Count; }
            }

            public bool IsSynchronized
            {
                get { return privColObj.IsSynchronized; }
            }

            public object SyncRoot
            {
                get { return this; }
            }

            public void CopyTo(Array array, int index)
            {
                foreach (ManagementBaseObject obj in privColObj)
                {
                    array.SetValue(new Processor(obj), index++);
                }
            }

            public IEnumerator GetEnumerator()
            {
                foreach (ManagementBaseObject obj in privColObj)
                {
                    yield return new Processor(obj);
                }
            }
        }
    }
}
