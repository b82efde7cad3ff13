namespace Solvanex.Correction.Distortion
{
    using System;
    using System.ComponentModel;

    using PelveNex.CorrectionEngine.Settings.Attributes;
    using PelveNex.CorrectionEngine.Settings.Interfaces;
    using Solvanex.Correction.Common.Analytics;
    using Solvanex.Correction.Distortion.Properties;
    using PelveNex.CorrectionEngine.Settings.Converters;
    using PelveNex.CorrectionEngine.Settings.Validators;

    /// <summary>
    /// Defines a distortion correction.
    /// </summary>
    public interface IDistortionCorrection : IBaseCorrection
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the Distortion correction active state.
        /// </summary>
        [AppKitKey(nameof(Resources.DistortionActive))]
        [AppKitDefaultValue(false)]
        [AppKitNoCorrectionValue(false)]
        [AppKitCorrectionActivation]
        [AnalyticsCorrectionActivation]
        Boolean Active { get; set; }

        /// <summary>
        /// Gets or sets the Distortion type.
        /// </summary>
        [AppKitKey(nameof(Resources.DistortionType))]
        [AppKitDefaultValue(DistortionType.Auto)]
        [TypeConverter(typeof(AppKitEnumConverter))]
        DistortionType DistortionType { get; set; }

        /// <summary>
        /// Gets or sets whether the distortion type is Auto
        /// </summary>
        [AppKitKey(nameof(Resources.DistortionTypeAuto))]
        [AppKitDefaultValue(false)]
        Boolean DistortionTypeAuto { get; set; }

        /// <summary>
        /// Gets or sets the correction amount.
        /// </summary>
        [AppKitKey(nameof(Resources.DistortionIntensity))]
        [AppKitDefaultValue(1.0f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), 0.0f, 1.0f)]
        Single Intensity { get; set; }

        /// <summary>
        /// Gets or sets whether the Distortion correction must keep image ratio when compared to the original image.
        /// </summary>
        [AppKitKey(nameof(Resources.DistortionKeepRatio))]
        [AppKitDefaultValue(false)]
        Boolean KeepRatio { get; set; }

        #endregion
    }
}
