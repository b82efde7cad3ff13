/*
 * Maps a zoom factor onto a 0–200 slider and back using a two-part scale. Zooms from 0.01 to 1 lie
 * linearly on 0–100, and zooms from 1 to 16 lie on 100–200 by base-2 logarithm, so each doubling
 * moves the slider 25 units. Values outside either range are clamped to its end, and non-double
 * input gives 1.0.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace LandeZa.OpticsPro.UI.RawFusion.Control
{
    public class ZoomValueToSliderValueConverter : IValueConverter
    {
        #region Interface IValueConverter

        /// <summary>
        /// Example: 4 gives log2 = 2 and 100 + 2/4 × 100 = 150, while 0.5 gives (0.49/0.99) × 100 ≈
        /// 49.5. Below 0.01 the result is slider 0, and non-double input returns 1.0, which is a
        /// slider position rather than the zoom-1 point at 100.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double result = 1.0;

            if (value is double)
            {
                double zoomvalue = (double)value;

                double minvalue = 0.01;  // Zoom power min
                double maxvalue = 16.0;  // Zoom power max
                double minslider = 0;    // Slider min
                double maxslider = 200;  // Slider max
                double linear = (minslider + maxslider) / 2; // Slider linear for Zoom value 1

                if (zoomvalue < minvalue)
                {
                    result = minslider;
                }
                else if (zoomvalue <= 1)
                {
                    // [0.01:1] to [0 - linear]
                    result = minslider + ((zoomvalue - minvalue) / (1 - minvalue)) * (linear - minslider);
                }
                else if (zoomvalue <= maxvalue)
                {
                    // in base 2 log
                    double log_base2 = Math.Log(zoomvalue, 2);

                    // [linear maxslider] to maxSlider + min
                    result = linear + ((log_base2) / Math.Log(maxvalue, 2)) * (maxslider - linear);
                }
                else
                {
                    result = maxslider;
                }
            }
            return result;
        }

        /// <summary>
        /// The inverse of Convert. Example: 175 gives (75/100) × 4 = 3 and 2^3 = 8, and 100 gives
        /// exactly 1. Positions below 0 give 0.01, positions above 200 give 16, and non-double
        /// input gives 1.0.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double result = 1.0;

            try
            {
                if (value is double)
                {
                    double slidervalue = (double)value;

                    double minvalue = 0.01;  // Zoom power min
                    double maxvalue = 16.0;  // Zoom power max
                    double minslider = 0;    // Slider min
                    double maxslider = 200;   // Slider max
                    double linear = (minslider + maxslider) / 2; // Slider linear for Zoom value 1

                    if (slidervalue < minslider)
                    {
                        result = minvalue;
                    }
                    else if (slidervalue <= linear)
                    {
                        result = minvalue + ((slidervalue - minslider) / (linear - minslider)) * (1 - minvalue);
                    }
                    else if (slidervalue <= maxslider)
                    {
                        // [linear maxslider] to base 2 log after isolating end
                        double log_base2 = ((slidervalue - linear) / (maxslider - linear)) * Math.Log(maxvalue, 2);

                        // [linear to maxslider] to [1:maxvalue]
                        result = Math.Pow(2, log_base2);
                    }
                    else
                    {
                        result = maxvalue;
                    }

                }
            }
            catch (Exception ex)
            {
                string mex = ex.Message;
            }
            // Rounding to two decimals makes the lower linear segment coarse, with neighbouring
            // slider positions near 0 often landing on the same zoom.
            return Math.Round(result, 2);
        }

        #endregion Interface IValueConverter
    }
}
