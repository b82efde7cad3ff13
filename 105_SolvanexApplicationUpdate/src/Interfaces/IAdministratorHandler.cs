/*
 * Contract for exported shared modules that check administrator role and UAC prompt state,
 * relaunch a file elevated with a version string, and set registry key permissions.
 */
using Microsoft.Win32;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.ApplicationUpdate.Interfaces
{
    [ExportModuleType]
    public interface IAdministratorHandler : ISharedModule
    {
        void RelaunchProcessAsAdministrator(string fileName, string version);

        bool HasAdministratorRole();

        void SetFullControlPermissions(RegistryKey key);

        bool IsUacPromptEnabled();
    }
}
