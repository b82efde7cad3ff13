using System.ComponentModel.Composition;
using PelveNex;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using Solvanex.Correction.WhiteBalance;

namespace Solvanex.Correction.WhiteBalance
{
    /// <summary>
    /// Implementation of IWhiteBalanceCorrectionRgb interface : NOT FOR USER CODE !!!
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class WhiteBalanceCorrectionRgb : IWhiteBalanceCorrectionRgb, ICorrectionDescriptor<IWhiteBalanceCorrectionRgb>
    {
        /// <summary>
        /// ICorrection.Active implementation
        /// </summary>
        public bool Active { get; set; }

        /// <summary>
        /// IWhiteBalanceCorrectionRgb.RgbTemperature implementation
        /// </summary>
        public float RgbTemperature { get; set; }

        /// <summary>
        /// IWhiteBalanceCorrectionRgb.RgbColor implementation
        /// </summary>
        public Color RgbColor { get; set; }
    }
}
