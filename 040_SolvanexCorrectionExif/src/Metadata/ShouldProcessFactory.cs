/*
 * Shared MEF part that wraps an item, viewed as IDopInputItem, in a ShoulProcess. The caller owns
 * the result and disposes it to drop its subscription to the item's events.
 */
#region Usings

using System.ComponentModel.Composition;
using Solvanex.Interfaces.Image.Metadata;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PostSharp.Patterns.Contracts;

#endregion

namespace Solvanex.Correction.Exif.Metadata
{
    #region Usings

    #endregion

    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ShouldProcessFactory : IMetadataFactory
    {
        public IMetadata Create(IDopItem item)
        {
            return new ShoulProcess(item as IDopInputItem);
        }
    }
}
