/*
 * Shared module for starting external processes, optionally waiting with a timeout and elevation,
 * and killing them. Each start or kill call returns a bool, and one overload also returns the
 * error code; two getters return the file paths of the current and parent process executables.
 */
namespace LandeZa.OpticsPro.Interfaces.Helpers {
    using System.Diagnostics;
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    [ExportModuleType]
    public interface IProcessHelper : ISharedModule {
        string GetParentProcessFilePath();
        string GetCurrentProcessFilePath();
        bool TryStart(string fileName, string arguments = null);
        bool TryStartAndWaitCompletion(string fileName, string arguments, int timeout, bool runAsAdministrator);
        bool TryStartAndWaitCompletion(string fileName, string arguments, int timeout, bool runAsAdministrator, out int errorCode);
        bool TryKill(Process process);
    }
}
