using System.ComponentModel.Composition;
using PelveNex;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using Solvanex.Correction.WhiteBalance;

namespace Solvanex.Correction.WhiteBalance
{
    /// <summary>
    /// Implementation of IWhiteBalanceCorrectionRaw interface : NOT FOR USER CODE !!!
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class WhiteBalanceCorrectionRaw : IWhiteBalanceCorrectionRaw, ICorrectionDescriptor<IWhiteBalanceCorrectionRaw>
    {
        /// <summary>
        /// ICorrection.Active implementation
        /// </summary>
        public bool Active { get; set; }

        /// <summary>
        /// IWhiteBalanceCorrectionRaw.RawPreset implementation
        /// </summary>
        public WhiteBalanceColorPreset RawPreset { get; set; }

        /// <summary>
        /// IWhiteBalanceCorrectionRaw.RawTemperature implementation
        /// </summary>
        public float RawTemperature { get; set; }

        /// <summary>
        /// IWhiteBalanceCorrectionRaw.RawTemperatureFeedback implementation
        /// </summary>
        public float RawTemperatureFeedback { get; set; }

        /// <summary>
        /// IWhiteBalanceCorrectionRaw.RawTemperatureAuto implementation
        /// </summary>
        public bool RawTemperatureAuto { get; set; }

        /// <summary>
        /// Reference colour for the raw white balance.
        /// </summary>
        public Color RawColor { get; set; }

        public Color RawDeprecatedColor { get; set; }

        /// <summary>
        /// Pointer to raw colour data; the pointer is only stored here, and nothing in this class
        /// allocates or frees it.
        /// </summary>
        public System.IntPtr RawColorData { get; set; }

        public float RawTint { get; set; }

        /// <summary>
        /// IWhiteBalanceCorrectionRaw.RawTintFeedback implementation
        /// </summary>
        public float RawTintFeedback { get; set; }

        /// <summary>
        /// IWhiteBalanceCorrectionRaw.RawTintAuto implementation
        /// </summary>
        public bool RawTintAuto { get; set; }
    }
}
