/*
 * Defines a shared MEF filter part that keeps items rated exactly Rating5, with all five icon
 * slots set to the star icon.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.FilmStrip.FilterMenu;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    [DopItemFilter(205)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class Rating5Filter : RatingFilterBase
    {
        public Rating5Filter() : base(Resources.FilterRating, "Rating5Filter", (RatingViewModel x) => x.Rating)
        {
        }

        public override System.Windows.Media.Imaging.BitmapImage Icon1 => StarIcon;

        public override System.Windows.Media.Imaging.BitmapImage Icon2 => StarIcon;

        public override System.Windows.Media.Imaging.BitmapImage Icon3 => StarIcon;

        public override System.Windows.Media.Imaging.BitmapImage Icon4 => StarIcon;

        /// <summary>
        /// The fifth slot is the only icon that differs from Rating4Filter, which shows NoStarIcon
        /// there.
        /// </summary>
        public override System.Windows.Media.Imaging.BitmapImage Icon5 => StarIcon;

        public override bool IsVisible => Settings.Default.PrefsShowThumbnailStars != 1;

        protected override bool DoFilter(DopItemViewModel itemViewModel)
        {
            // This is exact equality, so items at Rating4 or below fail; like Rating4Filter, it is
            // hidden when PrefsShowThumbnailStars is 1.
            return itemViewModel.RatingViewModel.Rating == Interfaces.Rating.Rating5;
        }
    }
}
