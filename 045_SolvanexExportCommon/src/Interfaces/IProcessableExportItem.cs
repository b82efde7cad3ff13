/*
 * Lets an export item turn a sequence of file output settings into one notifiable processing item.
 */
namespace Solvanex.Export.Common.Interfaces
{
    using System.Collections.Generic;

    using LandeZa.OpticsPro.Interfaces.OutputSettings;
    using LandeZa.OpticsPro.Interfaces.Processing;

    public interface IProcessableExportItem
    {
        INotifiableProcessingItem CreateProcessingItem(IEnumerable<IFileOutputSettings> outputSettings);
    }
}
