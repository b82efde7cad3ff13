/*
 * A shared part that builds a fresh VirtualCopy metadata object for each item passed to Create.
 */
using System.ComponentModel.Composition;

using LandeZa.OpticsPro.Interfaces;

using Solvanex.Interfaces.Image.Metadata;

namespace Solvanex.Preview.Viewer.Metadata
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class VirtualCopyFactory : IMetadataFactory
    {
        public IMetadata Create(IDopItem item)
        {
            return new VirtualCopy(item);
        }
    }
}
