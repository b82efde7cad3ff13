/*
 * Service contract that lists the available exporters and exports a set of items with a chosen
 * exporter.
 */
using System.Collections.Generic;
using System.Windows.Controls;

using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.Export
{
    [ExportModuleType]
    public interface IExportPluginService : IService
    {
       void ExportItems(IExporter exporter, IEnumerable<IDopItem> itemsToExport);

 
        IEnumerable<IExporter> Exporters
        {
            get;
        }
    }
}
