/*
 * Creates export sessions either from items alone or from items together with an existing session.
 */
using System.Collections.Generic;
using Solvanex.Export.Interfaces.ExportItem;
using Solvanex.Export.Interfaces.Session;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.OutputSettings;

namespace Solvanex.Export.Interfaces.Session
{
    public interface IExportSessionFactory
    {
        IExportSession Create(IEnumerable<IExportItem> items);

        IExportSession Create(IExportSession exportSession, IEnumerable<IExportItem> items);
    }
}
