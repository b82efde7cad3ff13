/*
 * Holds the noise-correction settings as plain auto-properties behind a noise correction
 * descriptor, with no logic of its own.
 */
using System.ComponentModel.Composition;
using PelveNex.CorrectionEngine.Settings.Interfaces;
namespace Solvanex.Correction.Noise
{
    /// <summary>
    /// The Shared policy makes the composition container hand out one instance, so every importer
    /// sees the same values.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class NoiseCorrection : INoiseCorrection, ICorrectionDescriptor<INoiseCorrection>
    {
        public bool Active { get; set; }

        public float Chrominance { get; set; }

        /// <summary>
        /// Each setting comes as a value, an Auto flag and an AutoOutput value; nothing links them
        /// or checks their ranges.
        /// </summary>
        public float ChrominanceAutoOutput { get; set; }

        public bool ChrominanceAuto { get; set; }

        public float Luminance { get; set; }

        public float LuminanceAutoOutput { get; set; }

        public bool LuminanceAuto { get; set; }

        public float LuminanceContrast { get; set; }

        public float LuminanceContrastAutoOutput { get; set; }

        public bool LuminanceContrastAuto { get; set; }

        /// <summary>
        /// The preview filter overrides this setting by name with the enum's Prime or High value.
        /// </summary>
        public NoiseRemovalMethod NoiseRemovalMethod { get; set; }

        public bool DeadPixelAuto { get; set; }

        public float DeadPixelIntensity { get; set; }

        public float DeadPixelIntensityOutput { get; set; }

        public bool NoisePreviewRawEnable { get; set; }
    }
}
