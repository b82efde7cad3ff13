/*
 * Shared module that reports whether a CAF database file passes an integrity check.
 */
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace PelveNex.Profiles.Interfaces
{
    [ExportModuleType]
    public interface ICafListHelper : ISharedModule
    {
        bool CheckIntegrity(string databasePath);
    }
}
