using System.IO;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Helpers;

namespace PelveNex.Interfaces
{
    /// <summary>
    /// File operations (see PelveNex.Helpers.FileHelper). The Try methods report failure through
    /// their result instead of throwing.
    /// </summary>
    [ExportModuleType]
    public interface IFileHelper : ISharedModule
    {
        bool TryExists(string filePath);

        bool TryDeleteFile(string filePath);

        bool TryCopyFile(string source, string destination, bool overwrite = false);

        bool IsFileNewer(string filePath, string otherFilePath);

        bool IsFileLocked(IOException exception);

        IFileInfo GetFileInfo(string filePath);

        void MoveFile(string source, string destination, bool overwrite);

        /// <summary>
        /// The destination actually used is returned apart from the expected one. Callers have to
        /// read it rather than assume the expected path.
        /// </summary>
        bool MoveFile(string source, string expectedDestination, out string actualDestination);

        bool MoveFileWithSuffix(string filePath, string expectedDestination, string suffix, out string actualDestination);

        bool CopyFile(string source, string expectedDestination, out string actualDestination, bool overwrite = false);

        bool CopyFileWithSuffix(string filePath, string newPath, string suffix, out string actualDestination, bool overwrite = false);
    }
}
