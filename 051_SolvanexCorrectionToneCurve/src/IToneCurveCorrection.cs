/*
 * Declares the settings contract for a tone curve correction: an activation flag plus, for the
 * master channel and for each of red, green and blue, a list of curve points and a gamma value.
 * Attributes tie each property to a storage key and a default, and tie each point list to a type
 * converter nested in ToneCurveCorrection.
 */
namespace Solvanex.Correction.ToneCurve
{
    using System.ComponentModel;
    using System.Windows;
    using PelveNex.CorrectionEngine.Settings.Attributes;
    using PelveNex.CorrectionEngine.Settings.Interfaces;

    /// <summary>
    /// Correction interface
    /// </summary>
    public interface IToneCurveCorrection : IBaseCorrection
    {
        #region IToneCurveCorrection Members
        /// <summary>
        /// Gets or sets a value indicating whether this instance is active.
        /// </summary>
        /// <value>
        ///   <c>true</c> if active; otherwise, <c>false</c>.
        /// </value>
        [AppKitKey("ToneCurveActive")]
        [AppKitDefaultValue(false)]
        [AppKitNoCorrectionValue(false)]
        [AppKitCorrectionActivation]
        [Solvanex.Correction.Common.Analytics.AnalyticsCorrectionActivation]
        bool Active { get; set; }

        /// <summary>
        /// The default is null; ToneCurveViewModel.GetPoints substitutes the diagonal (0,0) to
        /// (255,255) when the controller holds no value for this key.
        /// </summary>
        [AppKitKey("ToneCurveMasterPoints")]
        [TypeConverter(typeof(ToneCurveCorrection.ToneCurvePointsConverter))]
        [AppKitDefaultValue(null)]
        System.Collections.Generic.List<Point> MasterPoints { get; set; }

        /// <summary>
        /// Gamma defaults to 1 for every channel, and the view model reads it through
        /// GetValueOrDefault.
        /// </summary>
        [AppKitKey("ToneCurveMasterGamma")]
        [AppKitDefaultValue(1)]
        float MasterGamma { get; set; }

        /// <summary>
        /// The red, green and blue lists share the master list's converter and null default, so
        /// each channel keeps its own independent curve.
        /// </summary>
        [AppKitKey("ToneCurveRedPoints")]
        [TypeConverter(typeof(ToneCurveCorrection.ToneCurvePointsConverter))]
        [AppKitDefaultValue(null)]
        System.Collections.Generic.List<Point> RedPoints { get; set; }

        [AppKitKey("ToneCurveRedGamma")]
        [AppKitDefaultValue(1)]
        float RedGamma { get; set; }

        [AppKitKey("ToneCurveGreenPoints")]
        [TypeConverter(typeof(ToneCurveCorrection.ToneCurvePointsConverter))]
        [AppKitDefaultValue(null)]
        System.Collections.Generic.List<Point> GreenPoints { get; set; }

        [AppKitKey("ToneCurveGreenGamma")]
        [AppKitDefaultValue(1)]
        float GreenGamma { get; set; }
        
        [AppKitKey("ToneCurveBluePoints")]
        [TypeConverter(typeof(ToneCurveCorrection.ToneCurvePointsConverter))]
        [AppKitDefaultValue(null)]
        System.Collections.Generic.List<Point> BluePoints { get; set; }

        [AppKitKey("ToneCurveBlueGamma")]
        [AppKitDefaultValue(1)]
        float BlueGamma { get; set; }
        #endregion
    }
}
