/*
 * Exported module contract that builds an IMetadata object for a given IDopItem, combining the
 * shared-module, module and extension roles.
 */
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Interfaces.Image.Metadata
{
    [ExportModuleType]
    public interface IMetadataFactory : ISharedModule, IModuleBase, IExtension
    {
        IMetadata Create(IDopItem item);
    }
}
