/*
 * Rating filter that matches items rated exactly Rating.Rating2. It is drawn as two filled stars
 * and three empty ones and is hidden while PrefsShowThumbnailStars equals 1.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.FilmStrip.FilterMenu;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;

namespace LandeZa.OpticsPro.UI.FilmStrip {
    [DopItemFilter(202)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class Rating2Filter : RatingFilterBase {
        /// <summary>
        /// Uses the same display name and Rating selector as the other rating filters, and differs
        /// only in field string, icons and the value compared.
        /// </summary>
        public Rating2Filter()
            : base(Resources.FilterRating, "Rating2Filter", x => x.Rating) {
        }

        public override System.Windows.Media.Imaging.BitmapImage Icon1 {
            get { return StarIcon; }
        }

        /// <summary>
        /// The second filled star here, with Icon3 to Icon5 left empty, is what marks this entry as
        /// two stars.
        /// </summary>
        public override System.Windows.Media.Imaging.BitmapImage Icon2 {
            get { return StarIcon; }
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

        public override bool IsVisible {
            get {
                return Settings.Default.PrefsShowThumbnailStars != 1;
            }
        }

        /// <summary>
        /// Equality, not a threshold: items rated Rating1 or Rating3 are excluded.
        /// </summary>
        protected override bool DoFilter(DopItemViewModel itemViewModel) {
            return (itemViewModel.RatingViewModel.Rating == Rating.Rating2);
        }
    }
}
