/*
 * Named workspace with a display name, system flag and storage path, written out through Save to a
 * given file path.
 */
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Interfaces
{
    public interface IWorkspace
    {
        string Name { get; }
        string DisplayName { get; }
        bool IsSystem { get; }
        string StorageFilePath { get; }

        void Save(string filepath);
    }
}
