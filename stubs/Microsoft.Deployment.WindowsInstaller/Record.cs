// Stand-in for Microsoft.Deployment.WindowsInstaller.Record (WiX DTF, not served here): one row a
// view fetched; fields are numbered from 1 as in Windows Installer.
using System;
using System.IO;

namespace Microsoft.Deployment.WindowsInstaller
{
    public sealed class Record : IDisposable
    {
        private readonly object[] fields;

        internal Record(object[] fields)
        {
            this.fields = fields;
        }

        public object this[int field]
        {
            get { return this.fields[field - 1]; }
        }

        /// <summary>
        /// Writes the stream (bytes) of a field to a file.
        /// </summary>
        public void GetStream(int field, string filePath)
        {
            File.WriteAllBytes(filePath, (byte[])this[field]);
        }

        public void Dispose()
        {
        }
    }
}
