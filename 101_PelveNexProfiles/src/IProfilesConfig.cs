/*
 * Exposes the three configured locations for CAF data: a root directory, a database file path and
 * a directory holding CAF files.
 */
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace PelveNex.Profiles
{
    [ExportModuleType]
    public interface IProfilesConfig : ISharedModule
    {
        string CafRootDirectory
        {
            get;
        }

        string CafDbFilePath
        {
            get;
        }

        string CafFilesDirectory
        {
            get;
        }
    }
}
