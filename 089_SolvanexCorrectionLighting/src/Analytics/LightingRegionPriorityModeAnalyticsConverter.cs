/*
 * Turns the lighting region priority setting into an analytics label: "Auto" or "Manual" when
 * lighting correction is active and the parameter holds one of those values, otherwise "None".
 */
using System;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using Solvanex.Correction.Common.Analytics;

namespace Solvanex.Correction.Lighting.Analytics
{
    public class LightingRegionPriorityModeAnalyticsConverter : IAnalyticsCorrectionConverter
    {
        public object Convert(ICorrectionParameter parameter, ICorrectionsParameters parameters)
        {
            var correctionParameter =
                parameters.GetCorrectionParameter<ILightingCorrection>(x => x.Active);

            // A missing Active value counts as off, so the label falls back to "None".
            var lightingEnabled = correctionParameter.HasValue && correctionParameter.GetValue<bool>();

            if (lightingEnabled && parameter.HasValue)
            {
                switch (parameter.GetValue<LightingRegionPriorityMode>())
                {
                    case LightingRegionPriorityMode.Auto:
                        return "Auto";
                    case LightingRegionPriorityMode.Manual:
                        return "Manual";
                }
            }

            // Reached when lighting is off, the parameter has no value, or the mode is neither
            // Auto nor Manual.
            return "None";
        }
    }
}
