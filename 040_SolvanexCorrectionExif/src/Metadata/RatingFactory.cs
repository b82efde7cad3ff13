/*
 * Shared MEF part that receives the rating helper through its importing constructor and passes
 * that one helper to every Rating it creates. Each Rating subscribes to the item's events, so
 * whoever receives it must dispose it.
 */
#region Usings

using System.ComponentModel.Composition;
using Solvanex.Interfaces.Image.Metadata;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using PelveNex.Extensibility;

#endregion

namespace Solvanex.Correction.Exif.Metadata
{
    #region Usings

    #endregion

    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class RatingFactory : IMetadataFactory
    {
        private readonly IRatingHelper ratingHelper;

        [ImportingConstructor]
        public RatingFactory(IRatingHelper ratingHelper)
        {
            this.ratingHelper = ratingHelper;
        }

        public IMetadata Create(IDopItem item)
        {
            return new Rating(item, this.ratingHelper);
        }
    }
}
