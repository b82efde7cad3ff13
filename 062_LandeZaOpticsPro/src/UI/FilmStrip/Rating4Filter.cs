/*
 * Defines a shared MEF filter part that keeps items rated exactly Rating4 and shows them with four
 * star icons and one empty one.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.FilmStrip.FilterMenu;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    [DopItemFilter(204)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class Rating4Filter : RatingFilterBase
    {
        public Rating4Filter() : base(Resources.FilterRating, "Rating4Filter", (RatingViewModel x) => x.Rating)
        {
        }

        public override System.Windows.Media.Imaging.BitmapImage Icon1 => StarIcon;

        public override System.Windows.Media.Imaging.BitmapImage Icon2 => StarIcon;

        public override System.Windows.Media.Imaging.BitmapImage Icon3 => StarIcon;

        public override System.Windows.Media.Imaging.BitmapImage Icon4 => StarIcon;

        public override System.Windows.Media.Imaging.BitmapImage Icon5 => NoStarIcon;

        /// <summary>
        /// The filter is hidden when the PrefsShowThumbnailStars setting equals 1; Rating5Filter
        /// reads the same setting.
        /// </summary>
        public override bool IsVisible => Settings.Default.PrefsShowThumbnailStars != 1;

        protected override bool DoFilter(DopItemViewModel itemViewModel)
        {
            // This is an exact match, so Rating5 items fail the filter; the selector passed to the
            // base reads the same Rating value.
            return itemViewModel.RatingViewModel.Rating == Interfaces.Rating.Rating4;
        }
    }
}
