/*
 * Adds export-specific identity, ordering and presentation data to the shared command descriptor
 * contract.
 */
using LandeZa.OpticsPro.Interfaces.Commands;

namespace Solvanex.Export.Interfaces.ActionCommand
{
    public interface IExportCommandDescriptor : ICommandDescriptor
    {
        // Properties
        string Id { get; }

        ExportIconStyle IconStyle { get; }

        bool IsEmbedded { get; }

        int Order { get; }
    }
}
