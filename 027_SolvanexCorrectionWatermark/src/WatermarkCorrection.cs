/*
 * Describes the watermark correction's settings. An interface lists each setting with its key
 * string and validation, a plain class holds the values, and an enum gives the scale modes.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Runtime.CompilerServices;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Converters;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.CorrectionEngine.Settings.Validators;
using PelveNex.Extensibility;

namespace Solvanex.Correction.Watermark
{
    /// <summary>
    /// MEF shares one instance among all importers, so every consumer sees the same setting values.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class WatermarkCorrection : IWatermarkCorrection, ICorrectionDescriptor<IWatermarkCorrection>, ISharedModule
    {
        public bool Active { get; set; }

        public string File { get; set; }

        public float XMargin { get; set; }

        public float YMargin { get; set; }

        public float Opacity { get; set; }

        public ScaleMode ScaleMode { get; set; }

        public float Scale { get; set; }
    }

    /// <summary>
    /// Every property carries a key string, and each float property also declares a
    /// FloatValueRangeValidator with bounds 0 and 1.
    /// </summary>
    public interface IWatermarkCorrection : IBaseCorrection
    {
        /// <summary>
        /// Indicates whether the correction is enabled
        /// </summary>
        [AppKitKey("WatermarkActive")]
        bool Active { get; set; }

        [AppKitKey("WatermarkFile")]
        string File { get; set; }

        [AppKitKey("WatermarkXMargin")]
        [AppKitValueValidator(typeof (FloatValueRangeValidator), 0f, 1f)]
        float XMargin { get; set; }

        [AppKitKey("WatermarkYMargin")]
        [AppKitValueValidator(typeof (FloatValueRangeValidator), 0f, 1f)]
        float YMargin { get; set; }

        [AppKitKey("WatermarkOpacity")]
        [AppKitValueValidator(typeof (FloatValueRangeValidator), 0f, 1f)]
        float Opacity { get; set; }

        /// <summary>
        /// The enum is converted through AppKitEnumConverter, using the strings declared on each
        /// ScaleMode member.
        /// </summary>
        [AppKitKey("WatermarkScaleMode")]
        [TypeConverter(typeof (AppKitEnumConverter))]
        ScaleMode ScaleMode { get; set; }

        [AppKitKey("WatermarkScale")]
        [AppKitValueValidator(typeof (FloatValueRangeValidator), 0f, 1f)]
        float Scale { get; set; }
    }

    /// <summary>
    /// Each member's AppKitEnum string equals its identifier, so renaming one changes only that
    /// member's identifier or string, not the other.
    /// </summary>
    public enum ScaleMode
    {
        [AppKitEnum("NoRescaling")]
        NoRescaling,

        [AppKitEnum("RelativeToInputImage")]
        RelativeToInputImage
    }
}
