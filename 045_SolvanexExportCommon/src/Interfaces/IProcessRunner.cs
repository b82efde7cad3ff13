/*
 * Defines a shared-module contract for launching an external process from prepared start
 * information.
 */
using System.Diagnostics;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Export.Common.Interfaces
{
    [ExportModuleType]
    public interface IProcessRunner : ISharedModule
    {
        void Execute(ProcessStartInfo startInfo);
    }
}
