/*
 * Rating filter that matches items rated exactly Rating.Rating3. It is drawn as three filled stars
 * and two empty ones and is visible unless PrefsShowThumbnailStars is 1.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.FilmStrip.FilterMenu;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;

namespace LandeZa.OpticsPro.UI.FilmStrip {
    [DopItemFilter(203)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class Rating3Filter : RatingFilterBase {
        /// <summary>
        /// Same display name and Rating selector as the other rating filters; the field string
        /// tells this one apart.
        /// </summary>
        public Rating3Filter()
            : base(Resources.FilterRating, "Rating3Filter", x => x.Rating)
        {
        }

        public override System.Windows.Media.Imaging.BitmapImage Icon1 {
            get { return StarIcon; }
        }

        public override System.Windows.Media.Imaging.BitmapImage Icon2 {
            get { return StarIcon; }
        }

        /// <summary>
        /// Icon1 to Icon3 are filled and Icon4 and Icon5 are empty, so three filled icons match
        /// Rating3.
        /// </summary>
        public override System.Windows.Media.Imaging.BitmapImage Icon3 {
            get { return StarIcon; }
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
        /// Only Rating.Rating3 matches; any other value of the rating, including no rating, returns
        /// false.
        /// </summary>
        protected override bool DoFilter(DopItemViewModel itemViewModel) {
            return (itemViewModel.RatingViewModel.Rating == Rating.Rating3);
        }

    }
}
