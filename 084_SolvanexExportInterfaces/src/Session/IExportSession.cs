/*
 * Groups the export items an export works on; only the item sequence is part of this contract.
 */
using System.Collections.Generic;
using Solvanex.Export.Interfaces.ExportItem;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.OutputSettings;

namespace Solvanex.Export.Interfaces.Session
{
    public interface IExportSession
    {
        IEnumerable<IExportItem> ExportItems { get; }
    }
}
