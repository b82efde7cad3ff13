/*
 * Exposes a few read-only facts about one file through IFileInfo, each property forwarding to a
 * FileInfo built once from the given name.
 */
using System.IO;
using PostSharp.Patterns.Contracts;

namespace PelveNex.Helpers
{
    internal class FileInfoWrapper : IFileInfo
    {
        private readonly FileInfo fileInfo;

        public FileInfoWrapper([Required] string fileName)
        {
            fileInfo = new FileInfo(fileName);
        }

        public string DirectoryName
        {
            get { return fileInfo.DirectoryName; }
        }

        public bool Exists
        {
            // FileInfo caches what it reads, so this value may not follow later changes to the
            // file.
            get { return fileInfo.Exists; }
        }

        public bool IsReadOnly
        {
            get { return fileInfo.IsReadOnly; }
        }

        public long Length
        {
            get { return fileInfo.Length; }
        }

        public string Name
        {
            get { return fileInfo.Name; }
        }
    }
}
