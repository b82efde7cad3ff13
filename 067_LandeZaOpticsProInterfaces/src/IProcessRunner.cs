/*
 * Shared module that runs a process from a System.Diagnostics ProcessStartInfo, returning nothing.
 */
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using System.Diagnostics;

namespace LandeZa.OpticsPro.Interfaces
{
    [ExportModuleType]
    public interface IProcessRunner : ISharedModule
    {
        void Execute(ProcessStartInfo startInfo);
    }

}
