using System;
using System.Windows.Data;

namespace LandeZa.OpticsPro.UI.RawFusion.Control
{
    /// <summary>
    /// We need to use a linear scale up to 100% and a logarithmic scale above in order to manage small zoom values in a better way.
    /// This Converter will help us to easily modify this behaviour.
    /// </summary>
    public class ZoomToSliderConverter : IValueConverter
    {
        /// <summary>
        /// The two halves of the slider meet at 100 on the 0..200 range. Zoom 0.01..1 maps linearly
        /// to 0..100; 1..16 maps by log2 to 100..200. Zoom 4 gives 100 + (2/4)*100 = 150.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double result = 1;
            if (value is double)
            {
                var zoomValue = (double) value;
                //zoom min is 0.01;
                double zoomMin = 0.01;
                //zoom max is 16;
                double zoomMax = 16;
                //slider min is 0
                double sliderMin = 0;
                //slider max is 200
                double sliderMax = 200;

                var sliderMidScal = (sliderMin + sliderMax)/2;
                
                // Out-of-range zoom values are clamped to the slider ends.
                if (zoomValue < zoomMin)
                {
                    result = sliderMin;
                }
                else if (zoomValue <= 1) // !! 1 is included here to have a more clear formulae readability !!
                {
                    // For example, zoom 0.505 gives (0.495/0.99)*100 = 50.
                    result = sliderMin + ((zoomValue - zoomMin)/((1 - zoomMin))*sliderMidScal); 
                }
                else if (zoomValue <= zoomMax)
                {
                    //used to compute in log scale
                    double tempLog = Math.Log(zoomValue, 2);
                    result = sliderMidScal + ((tempLog / Math.Log(zoomMax, 2)) * sliderMidScal);
                }
                else
                {
                    result = sliderMax;
                }
            }
            return result;
        }

        /// <summary>
        /// Inverse of Convert: slider 150 gives 2^2 = 4, slider 50 gives about 0.505.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double result = 1;
            try
            {
                if (value is double)
                {
                    var sliderValue = (double)value;
                    //Same comment as above
                    double zoomMin = 0.01;
                    //Same comment as above
                    double zoomMax = 16;
                    //Same comment as above
                    double sliderMin = 0;
                    //Same comment as above
                    double sliderMax = 200;
                    var sliderMidScale = (sliderMin + sliderMax)/2;

                    if (sliderValue < sliderMin)
                    {
                        result = zoomMin;
                    }
                    else if (sliderValue <= sliderMidScale)
                    {
                        result = zoomMin + (((sliderValue - sliderMin)/(sliderMidScale - sliderMin))*(1 - zoomMin));
                    }
                    else if (sliderValue <= sliderMax)
                    {
                        var tempLog = ((sliderValue - sliderMidScale) / (sliderMax - sliderMidScale)) * Math.Log(zoomMax, 2);
                        result = Math.Pow(2, tempLog);
                    }
                    else
                    {
                        result = zoomMax;
                    }
                }

            }
            catch (Exception)
            {
            }
            // Rounded to two decimals, so dragging always gives whole percentages.
            return Math.Round(result, 2);
        }
    }

}
