/*
 * Lists the export plugins and starts exports, either from items plus the entry point used or from
 * items plus an existing session; its closing event uses CancelEventArgs, so handlers can request
 * cancellation.
 */
using Solvanex.Export.Interfaces.Session;
using LandeZa.OpticsPro.Interfaces.Commands;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using System.Collections.Generic;
using System.ComponentModel;
using LandeZa.OpticsPro.Interfaces;

namespace Solvanex.Export.Interfaces
{
    [ExportModuleType]
    public interface IExportService : IService
    {
        event CancelEventHandler ExportServiceClosing;
        IEnumerable<IExportPlugin> ExportPlugins { get; }

        void StartExport(IExportPlugin exportPlugin, IEnumerable<IDopItem> items, ExportMethod method);
        void StartExport(IExportPlugin exportPlugin, IExportSession exportSession, IEnumerable<IDopItem> items);
    }
}
