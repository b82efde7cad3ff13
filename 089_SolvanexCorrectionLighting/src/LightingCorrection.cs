using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;

namespace Solvanex.Correction.Lighting
{
    /// <summary>
    /// Lighting correction settings.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class LightingCorrection : ILightingCorrection, ICorrectionDescriptor<ILightingCorrection>
    {
        #region ICorrectionDescriptor<ILightingCorrection> Members

        /// <inheritdoc/>
        public bool Active { get; set; }

        /// <inheritdoc/>
        public LightingMode LightingMode { get; set; }

        /// <inheritdoc/>
        public float IntensityV3 { get; set; }

        /// <inheritdoc/>
        public float IntensityV3Feedback { get; set; }

        /// <inheritdoc/>
        public LightingRegionPriorityMode RegionPriorityMode { get; set; }

        /// <inheritdoc/>
        public List<Point[]> Regions { get; set; }

        /// <inheritdoc/>
        public List<Point[]> RegionsFeedback { get; set; }

        /// <inheritdoc/>
        public float IntensityV2 { get; set; }

        /// <inheritdoc/>
        public float IntensityV2Feedback { get; set; }

        /// <inheritdoc/>
        public LightingV1Mode LightingV1Mode { get; set; }

        /// <inheritdoc/>
        public float Intensity { get; set; }

        /// <inheritdoc/>
        public float IntensityAutoOutput { get; set; }

        /// <inheritdoc/>
        public bool IntensityAuto { get; set; }

        /// <inheritdoc/>
        public float BlackPoint { get; set; }

        /// <inheritdoc/>
        public float BlackPointAutoOutput { get; set; }

        /// <inheritdoc/>
        public float WhitePoint { get; set; }

        /// <inheritdoc/>
        public float WhitePointAutoOutput { get; set; }

        /// <inheritdoc/>
        public bool BlackAndWhitePointAuto { get; set; }

        /// <inheritdoc/>
        public float Gamma { get; set; }

        /// <inheritdoc/>
        public float GammaAutoOutput { get; set; }

        /// <inheritdoc/>
        public bool GammaAuto { get; set; }

        /// <inheritdoc/>
        public float Radius { get; set; }

        /// <inheritdoc/>
        public float RadiusAutoOutput { get; set; }

        /// <inheritdoc/>
        public bool RadiusAuto { get; set; }

        /// <inheritdoc/>
        public float ShadowPreservation { get; set; }

        /// <inheritdoc/>
        public bool ShadowPreservationAuto { get; set; }

        /// <inheritdoc/>
        public float GlobalContrast { get; set; }

        /// <inheritdoc/>
        public float GlobalContrastAutoOutput { get; set; }

        /// <inheritdoc/>
        public bool GlobalContrastAuto { get; set; }

        /// <inheritdoc/>
        public float LocalContrast { get; set; }

        /// <inheritdoc/>
        public float LocalContrastAutoOutput { get; set; }

        /// <inheritdoc/>
        public bool LocalContrastAuto { get; set; }

        /// <inheritdoc/>
        public bool EnableCurvesV2 { get; set; }

        /// <inheritdoc/>
        public bool EnableNoiseLimitation { get; set; }

        /// <inheritdoc/>
        public bool UseBlackWhitePointsTuning { get; set; }

        /// <inheritdoc/>
        public bool UseOptimizationActive { get; set; }

        /// <inheritdoc/>
        public bool UseSmoothClippingActive { get; set; }

        #endregion
    }
}
