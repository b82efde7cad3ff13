/*
 * Declares the settings contract for the channel mixer correction: an on/off flag and six float
 * channel amounts (red, yellow, green, cyan, blue, magenta). Each property carries attributes
 * giving its storage key and default value, and each channel also carries a -100 to 100 range
 * validator. The view model later reads those defaults and validators back through the settings
 * controller to set its slider limits. The internal class holds the values as plain properties and
 * implements both the interface and a descriptor for it, created as one shared part.
 */
using System.ComponentModel.Composition;
using PelveNex.CorrectionEngine.Settings.Attributes;
using Solvanex.Correction.Common.Analytics;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;

namespace Solvanex.Correction.ChannelMixer
{
    public interface IChannelMixerCorrection : IBaseCorrection
    {
        /// <summary>
        /// Active is tagged as the activation flag for both settings and analytics; false is both
        /// its default and its no-correction value.
        /// </summary>
        [AppKitKey("ChannelMixerActive")]
        [AppKitDefaultValue(false)]
        [AppKitNoCorrectionValue(false)]
        [AppKitCorrectionActivation]
        [AnalyticsCorrectionActivation]
        bool Active { get; set; }

        /// <summary>
        /// Every channel uses this same pattern: default 0, range -100 to 100. InitMinMaxDefault in
        /// the view model copies these bounds into MinRed and MaxRed.
        /// </summary>
        [AppKitKey("ChannelMixerRed")]
        [AppKitDefaultValue(0f)]
        [AppKitValueValidator(typeof(PelveNex.CorrectionEngine.Settings.Validators.FloatValueRangeValidator), -100f, 100f)]
        float Red { get; set; }

        [AppKitKey("ChannelMixerYellow")]
        [AppKitDefaultValue(0f)]
        [AppKitValueValidator(typeof(PelveNex.CorrectionEngine.Settings.Validators.FloatValueRangeValidator), -100f, 100f)]
        float Yellow { get; set; }

        [AppKitKey("ChannelMixerGreen")]
        [AppKitDefaultValue(0f)]
        [AppKitValueValidator(typeof(PelveNex.CorrectionEngine.Settings.Validators.FloatValueRangeValidator), -100f, 100f)]
        float Green { get; set; }

        [AppKitKey("ChannelMixerCyan")]
        [AppKitDefaultValue(0f)]
        [AppKitValueValidator(typeof(PelveNex.CorrectionEngine.Settings.Validators.FloatValueRangeValidator), -100f, 100f)]
        float Cyan { get; set; }

        [AppKitKey("ChannelMixerBlue")]
        [AppKitDefaultValue(0f)]
        [AppKitValueValidator(typeof(PelveNex.CorrectionEngine.Settings.Validators.FloatValueRangeValidator), -100f, 100f)]
        float Blue { get; set; }

        [AppKitKey("ChannelMixerMagenta")]
        [AppKitDefaultValue(0f)]
        [AppKitValueValidator(typeof(PelveNex.CorrectionEngine.Settings.Validators.FloatValueRangeValidator), -100f, 100f)]
        float Magenta { get; set; }
    }

    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ChannelMixerCorrection : IChannelMixerCorrection, ICorrectionDescriptor<IChannelMixerCorrection>
    {
        public bool Active { get; set; }
        public float Red { get; set; }
        public float Yellow { get; set; }
        public float Green { get; set; }
        public float Cyan { get; set; }
        public float Blue { get; set; }
        public float Magenta { get; set; }
    }
}
