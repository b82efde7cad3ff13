/*
 * Links a Rating to a group of toggles, one per star count given as each binding's parameter.
 * Convert checks only the toggle whose number equals the rating, and ConvertBack turns a newly
 * checked toggle's number back into a Rating, so the group works as a two-way picker for one
 * value.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.Converters
{
    public class RatingToBoolConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int param;
            if (int.TryParse(parameter.ToString(), out param))
            {
                try
                {
                    // This is an exact match, unlike the filmstrip converter's test: ThreeStars
                    // checks only the toggle with parameter 3. A value that is not a Rating
                    // unchecks every toggle through the catch below.
                    switch ((Rating)value)
                    {
                        case Rating.ZeroStar:
                            return (param == 0);
                        case Rating.OneStar:
                            return (param == 1);
                        case Rating.TwoStars:
                            return (param == 2);
                        case Rating.ThreeStars:
                            return (param == 3);
                        case Rating.FourStars:
                            return (param == 4);
                        case Rating.FiveStars:
                            return (param == 5);
                        default:
                            // A Rating value outside the six named counts is not caught here,
                            // because the catch takes only InvalidCastException, so it propagates
                            // out of Convert.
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
            int param;
            // Only a checked control writes its rating; unchecking one, as the group moves to
            // another, leaves the rating alone.
            if (!(value is bool) || !(bool)value)
                return Binding.DoNothing;
            // Parameter 4 yields FourStars; numbers outside 0 to 5 throw, and a parameter that is
            // not an integer falls through to ZeroStar.
            if (int.TryParse(parameter.ToString(), out param))
            {
                switch (param)
                {
                    case 0:
                        return Rating.ZeroStar;
                    case 1:
                        return Rating.OneStar;
                    case 2:
                        return Rating.TwoStars;
                    case 3:
                        return Rating.ThreeStars;
                    case 4:
                        return Rating.FourStars;
                    case 5:
                        return Rating.FiveStars;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            return Rating.ZeroStar;
        }

        #endregion //IValueConverter Members
    }
}
