/*
 * Turns a Rating into the checked state of one star in a row, where the binding parameter gives
 * the star's position: a star is lit when the rating reaches its position, so the row fills up to
 * the rating. The binding is one-way, since ConvertBack refuses.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.Converters
{
    public class FilmstripItemRatingToBoolConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int param;
            // A parameter that is not an integer, like a value that is not a Rating, leaves the
            // star unlit.
            if (int.TryParse(parameter.ToString(), out param))
            {
                try
                {
                    // A star is lit when the parameter is at most the rating's star count, so
                    // FourStars gives true for 3 and false for 5; ZeroStar lights only position 0,
                    // which every rating lights.
                    switch ((Rating)value)
                    {
                        case Rating.ZeroStar:
                            return param == 0;
                        case Rating.OneStar:
                            return param <= 1;
                        case Rating.TwoStars:
                            return param <= 2;
                        case Rating.ThreeStars:
                            return param <= 3;
                        case Rating.FourStars:
                            return param <= 4;
                        case Rating.FiveStars:
                            return param <= 5;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
                catch (InvalidCastException)
                {
                    return false;
                }
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion //IValueConverter Members
    }
}
