/*
 * Rating filter that matches items with Rating.Nothing. All five of its icons are empty stars, it
 * is visible unless PrefsShowThumbnailStars is 1, and BeginGroup is true.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.FilmStrip.FilterMenu;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;

namespace LandeZa.OpticsPro.UI.FilmStrip {
    [DopItemFilter(200)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class NoRatingFilter : RatingFilterBase {
        
        public NoRatingFilter()
            : base(Resources.FilterRating, "NoRatingFilter", x => x.Rating)
        {
        }

        /// <summary>
        /// Icon1 to Icon5 all return the empty star to show zero stars, whereas Rating1Filter to
        /// Rating3Filter fill their first icons with stars.
        /// </summary>
        public override System.Windows.Media.Imaging.BitmapImage Icon1 {
            get { return NoStarIcon; }
        }

        public override System.Windows.Media.Imaging.BitmapImage Icon2 {
            get { return NoStarIcon; }
        }

        public override System.Windows.Media.Imaging.BitmapImage Icon3 {
            get { return NoStarIcon; }
        }

        public override System.Windows.Media.Imaging.BitmapImage Icon4 {
            get { return NoStarIcon; }
        }

        public override System.Windows.Media.Imaging.BitmapImage Icon5 {
            get { return NoStarIcon; }
        }

        public override bool IsVisible
        {
            get
            {
                return Settings.Default.PrefsShowThumbnailStars != 1;
            }
        }

        /// <summary>
        /// Among the rating filters, only this one overrides BeginGroup to true.
        /// </summary>
        public override bool BeginGroup {
            get {
                return true;
            }
        }

        /// <summary>
        /// An unrated item matches; any other rating value does not.
        /// </summary>
        protected override bool DoFilter(DopItemViewModel itemViewModel) {
            return (itemViewModel.RatingViewModel.Rating == Rating.Nothing);
        }

    }
}
