using System;
using System.Collections;
using System.Management;

namespace PelveNex.SystemInfos.ROOT.CIMV2
{
    /// <summary>
    /// Strongly typed wrapper over the WMI class root\CIMV2:Win32_VideoController, in the form the
    /// management class generator gives, with only the properties the collectors read.
    /// </summary>
    public class VideoController
    {
        private const string CreatedWmiNamespace = "root\\CIMV2";
        private const string CreatedClassName = "Win32_VideoController";

        private readonly ManagementBaseObject curObj;

        public VideoController(ManagementBaseObject theObject)
        {
            curObj = theObject;
        }

        public string Name
        {
            get { return (string)curObj["Name"]; }
        }

        public string VideoProcessor
        {
            get { return (string)curObj["VideoProcessor"]; }
        }

        /// <summary>
        /// Adapter memory in bytes; 0 when WMI reports none.
        /// </summary>
        public uint AdapterRAM
        {
            get { return curObj["AdapterRAM"] == null ? 0 : (uint)curObj["AdapterRAM"]; }
        }

        /// <summary>
        /// Queries every instance of Win32_VideoController; the WMI errors are thrown to the caller.
        /// </summary>
        public static VideoControllerCollection GetInstances()
        {
            var searcher = new ManagementObjectSearcher(new ManagementScope(CreatedWmiNamespace), new SelectQuery(CreatedClassName));
            return new VideoControllerCollection(searcher.Get());
        }

        public class VideoControllerCollection : ICollection
        {
            private readonly ManagementObjectCollection privColObj;

            public VideoControllerCollection(ManagementObjectCollection objCollection)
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
                    array.SetValue(new VideoController(obj), index++);
                }
            }

            public IEnumerator GetEnumerator()
            {
                foreach (ManagementBaseObject obj in privColObj)
                {
                    yield return new VideoController(obj);
                }
            }
        }
    }
}
