/*
 * Two MEF parts, each marked Shared so a container keeps one instance, that wrap a given IDopItem
 * in a new metadata object: ValidationSourceFactory makes a ValidationSource and ItemGuidFactory
 * makes an ItemGuid.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using Solvanex.Interfaces.Image.Metadata;

namespace Solvanex.Preview.Viewer.Metadata
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ValidationSourceFactory : IMetadataFactory, ISharedModule
    {
        public IMetadata Create(IDopItem item)
        {
            return new ValidationSource(item);
        }
    }

    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ItemGuidFactory : IMetadataFactory, ISharedModule
    {
        public IMetadata Create(IDopItem item)
        {
            return new ItemGuid(item);
        }
    }
}
