using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace Solvanex.Correction.Noise
{
    /// <summary>
    ///     <para>
    ///         Represents the TNR correction.
    ///     </para>
    ///     <para>
    ///         <i>
    ///             Recommended implementing base class: <see cref="PelveNex.CorrectionEngine.Settings.SolvanexCorrectionSettingsBase" />
    ///             .
    ///         </i>
    ///     </para>
    /// </summary>
    /// <see cref="LandeZaCorrectionEngine.Noise.Settings.TNRSettings" />
    /// <since>8.2.0</since>
    public interface ITNRCorrection : IBaseCorrection
    {
        /// <summary>
        /// Gets/sets if the correction is active.
        /// </summary>
        /// <since>9.0.0</since>
        [AppKitKey("TNRActive")]
        bool Active { get; set; }
    }
}
