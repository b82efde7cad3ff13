/*
 * Base for rating filters. It passes name, field and a RatingViewModel property selector to
 * DopItemFilterBase and shares two star icons across all subclasses.
 */
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using System;

namespace LandeZa.OpticsPro.UI.FilmStrip.FilterMenu 
{
    using System.Windows.Media.Imaging;

    using LandeZa.OpticsPro.Interfaces.Filtering;

    public abstract class RatingFilterBase : DopItemFilterBase 

        {
        /// <summary>
        /// Lazy, so each icon is loaded from its pack URI only on first use, and one instance is
        /// shared by every rating filter.
        /// </summary>
        private static readonly Lazy<BitmapImage> LazyNoStarIcon = new Lazy<BitmapImage>(()=> ConvertToBitmapImage("pack://application:,,,/GartaRix;component/UI/Resources/starOff.png"));
        private static readonly Lazy<BitmapImage> LazyStarIcon = new Lazy<BitmapImage>(()=> ConvertToBitmapImage("pack://application:,,,/GartaRix;component/UI/Resources/starOn.png"));

        protected RatingFilterBase(string name, string field,System.Linq.Expressions.Expression<Func<RatingViewModel, object>> propertyName)
            : base(name, field, propertyName) {
        }

        protected static BitmapImage NoStarIcon {
            get {
                return LazyNoStarIcon.Value;
            }
        }

        protected static BitmapImage StarIcon {
            get {
                return LazyStarIcon.Value;
            }
        }
    }
}
