/*
 * Declares the settings contract for the edge defects correction. Each property is bound through
 * attributes to an AppKit key, with a default value, a validation range or an enum converter.
 * EdgeDefectsPosition gives the edge where the defect is placed.
 */
using System;
using System.ComponentModel;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Converters;
using Solvanex.Correction.Common.Analytics;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.CorrectionEngine.Settings.Validators;

namespace Solvanex.Correction.EdgeDefects
{
    #region Type

    public enum EdgeDefectsPosition
    {
        /// <summary>
        /// Undefined has an empty key. Left to Random take the implicit values 1 to 5.
        /// </summary>
        [AppKitEnum("")]
        Undefined = 0,

        [AppKitEnum("Left")]
        Left,

        [AppKitEnum("Top")]
        Top,

        [AppKitEnum("Right")]
        Right,

        [AppKitEnum("Bottom")]
        Bottom,

        [AppKitEnum("Random")]
        Random
    }

    #endregion

    public interface IEdgeDefectsCorrection : IBaseCorrection
    {
        /// <summary>
        /// Defaults to off, and false also serves as the value meaning no correction.
        /// </summary>
        [AppKitKey("EdgeTexturingActive")]
        [AppKitDefaultValue(false)]
        [AppKitNoCorrectionValue(false)]
        [AppKitCorrectionActivation]        
        [AnalyticsCorrectionActivation]
        bool Active { get; set; }

        [AppKitKey("EdgeTextureID")]
        [AppKitDefaultValue(EdgeDefectType.ColorLeak1)]        
        [TypeConverter(typeof(AppKitEnumConverter))]
        EdgeDefectType EdgeDefectType { get; set; }

        /// <summary>
        /// Opacity ranges from 0.0 to 1.0 and defaults to 0.5.
        /// </summary>
        [AppKitKey("EdgeTexturingOpacity")]
        [AppKitDefaultValue(0.5f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), 0.0f, 1.0f)]
        float Intensity { get; set; }

        /// <summary>
        /// Accepts only values from zero up to int.MaxValue, so negative seeds fail validation.
        /// </summary>
        [AppKitKey("EdgeTexturingSeed")]
        [AppKitDefaultValue(0)]
        [AppKitValueValidator(0, int.MaxValue)]
        int Seed { get; set; }

        /// <summary>
        /// Defaults to Random rather than to a fixed edge.
        /// </summary>
        [AppKitKey("EdgeTexturingPosition")]
        [AppKitDefaultValue(EdgeDefectsPosition.Random)]
        [TypeConverter(typeof(AppKitEnumConverter))]
        EdgeDefectsPosition Position { get; set; }       

        [AppKitKey("EdgeTexturingApplyToning")]
        [AppKitDefaultValue(false)]
        bool ApplyToning { get; set; }
    }
}
