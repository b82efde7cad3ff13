/*
 * Declares the grain correction settings, mapping each property through an AppKitKey attribute to
 * a stored key, with optional default, validator and converter attributes.
 */
using System.ComponentModel;

using PelveNex.CorrectionEngine.Settings;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Converters;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.CorrectionEngine.Settings.Validators;

using Solvanex.Correction.Common.Analytics;

namespace Solvanex.Correction.Grain
{
  public interface IGrainCorrection : IBaseCorrection
  {
    [AppKitKey("GrainActive")]
    [AppKitDefaultValue(false)]
    [AppKitNoCorrectionValue(false)]
    [AppKitCorrectionActivation]
    [AnalyticsCorrectionActivation]
    bool Active { get; set; }

    [AppKitKey("GrainType")]
    [TypeConverter(typeof(AppKitEnumConverter))]
    [AppKitDefaultValue(GrainType.Original)]
    GrainType GrainType { get; set; }

    [AppKitKey("GrainFilmFormat")]
    [TypeConverter(typeof(AppKitEnumConverter))]
    [AppKitDefaultValue(FilmFormat.Auto24x36)]
    FilmFormat GrainFilmFormat { get; set; }

    /// <summary>
    /// Validators limit GrainIntensity to 0 through 200 and GrainSize to 1.0 through 10.0, and both
    /// defaults, 100 and 1.0, lie inside those ranges.
    /// </summary>
    [AppKitKey("GrainIntensity")]
    [AppKitDefaultValue(100)]
    [AppKitValueValidator(typeof(IntValueRangeValidator), 0, 200)]
    int GrainIntensity { get; set; }

    [AppKitKey("GrainSize")]
    [AppKitDefaultValue(1.0f)]
    [AppKitValueValidator(typeof(FloatValueRangeValidator), 1.0f, 10.0f)]
    float GrainSize { get; set; }

    /// <summary>
    /// Reuses the key GrainSize, but as an AutoOutput key, so this is a separate property from
    /// GrainSize under the same name, with no default or validator.
    /// </summary>
    [AppKitKey("GrainSize", AppKitKeyType.AutoOutput)]
    float GrainSizeAutoOutput { get; set; }

    [AppKitKey("GrainSizeAuto")]
    [AppKitDefaultValue(false)]
    bool GrainSizeAuto { get; set; }
  }
}
