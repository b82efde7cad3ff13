/*
 * Filter that keeps items whose source carries metadata with the created-by flag set; MEF shares a
 * single instance of it.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;

namespace LandeZa.OpticsPro.UI.FilmStrip {
    [DopItemFilter(3)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LandeZaGeneratedFilter : DopItemFilterBase
    {
        public LandeZaGeneratedFilter()
            : base(Resources.FilterLandeZaCreatedImages, "LandeZaGenerated")
        {
        }

        /// <summary>
        /// Returns false when the source is not a metadata holder or its metadata is null, so items
        /// without metadata never match.
        /// </summary>
        protected override bool DoFilter(DopItemViewModel itemViewModel) {
            var metadataHolder = itemViewModel.DopItem.Source as LandeZa.OpticsPro.Interfaces.Metadata.IDopMetadataHolder;
            if (metadataHolder != null)
            {
                var metadata = metadataHolder.Metadata;
                return metadata != null && metadata.IsCreatedByLandeZa;
            }
            return false;
        }

    }
}
