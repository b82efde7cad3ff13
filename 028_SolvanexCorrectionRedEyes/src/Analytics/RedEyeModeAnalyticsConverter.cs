/*
 * Turns the red-eye correction's settings into one analytics label: "None" unless the correction
 * is active and its mode has a value, "Auto" for detected-eye mode, and for region mode "Manual"
 * or "Semi-Auto" depending on stored pupils.
 */
using System;
using System.Linq;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using Solvanex.Correction.Common.Analytics;

namespace Solvanex.Correction.RedEyes.Analytics
{
    public class RedEyeModeAnalyticsConverter : IAnalyticsCorrectionConverter
    {
        public object Convert(ICorrectionParameter parameter, ICorrectionsParameters parameters)
        {
            var active = parameters.GetCorrectionParameter<IRedEyesCorrection>(x => x.Active);

            if (active.HasValue && active.GetValue<bool>())
            {
                if (parameter.HasValue)
                {
                    var mode = parameter.GetValue<RedEyeLocateMode>();
                    if (mode == RedEyeLocateMode.DetectedEyes)
                    {
                        return "Auto";
                    }
                    else if (mode == RedEyeLocateMode.RedEyeRegions)
                    {
                        var ellipses = parameters.GetCorrectionParameter<IRedEyesCorrection>(x => x.Ellipses);

                        // A missing Ellipses value or an empty pupil list gives "Semi-Auto"; one
                        // or more pupils gives "Manual".
                        if (ellipses.HasValue && ellipses.GetValue<System.Collections.Generic.List<IPupil>>().Any())
                        {
                            return "Manual";
                        }
                        else
                        {
                            return "Semi-Auto";
                        }
                    }
                }
            }

            // Also reached for a mode other than the two tested above.
            return "None";
        }
    }
}
