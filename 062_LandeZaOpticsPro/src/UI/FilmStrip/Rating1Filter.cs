/*
 * Rating filter that matches items rated exactly Rating.Rating1. It is shown unless
 * PrefsShowThumbnailStars is 1 and is drawn as one filled star followed by four empty ones.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.FilmStrip.FilterMenu;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;

namespace LandeZa.OpticsPro.UI.FilmStrip {
    [DopItemFilter(201)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class Rating1Filter : RatingFilterBase {
        /// <summary>
        /// NoRatingFilter and Rating1Filter to Rating3Filter share the display name and the Rating
        /// selector; only the field string, the icons and DoFilter differ.
        /// </summary>
        public Rating1Filter()
            : base(Resources.FilterRating, "Rating1Filter", x => x.Rating)
        {
        }

        /// <summary>
        /// Icons fill from left to right, and the number of StarIcon entries equals the rating
        /// matched, which is one here.
        /// </summary>
        public override System.Windows.Media.Imaging.BitmapImage Icon1 {
            get { return StarIcon; }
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

        protected override bool DoFilter(DopItemViewModel itemViewModel) {
            // This is an exact match, so an item with any other rating value, such as Rating2, is
            // not matched.
            return (itemViewModel.RatingViewModel.Rating == Rating.Rating1);
        }

    }
}
