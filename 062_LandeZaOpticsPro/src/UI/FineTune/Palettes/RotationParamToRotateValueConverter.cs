/*
 * Turns one or more track values into a rotation angle in degrees for a binding.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using PelveNex.UI;

namespace LandeZa.OpticsPro.UI.FineTune.Palettes
{
    public class RotationParamToRotateValueConverter : IMultiValueConverter
    {
        public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture )
        {
            double val = 0;

            foreach( object ival in values )
            {
                // Values that are not LANDEZATrackValue are skipped, as are those whose status is
                // Undetermined or Empty. The rest are added up.
                LANDEZATrackValue dtv = ival as LANDEZATrackValue;
                if(dtv != null)
                {
                    if(dtv.Status == TrackValueStatus.Undetermined || dtv.Status == TrackValueStatus.Empty)
                        continue;
                    val += dtv.Value;
                }
            }

            // Each unit is a quarter turn, with the sign flipped. Values 1 and 2 sum to 3, giving
            // -270. With nothing counted the result is 0, returned as a boxed double.
            return -val*90;
        }

        public object[] ConvertBack( object value, Type[] targetTypes, object parameter, CultureInfo culture )
        {
            throw new Exception( "The method or operation is not implemented." );
        }
    }
}
