/*
 * Declares the horizon correction's settings: an activation flag, off by default, and a horizon
 * angle in degrees, 0 by default.
 */
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.CorrectionEngine.Settings.Validators;
using Solvanex.Correction.Common.Analytics;

namespace Solvanex.Correction.Horizon
{
    public interface IHorizonCorrection : IBaseCorrection
    {
        [AppKitKey("KeystoningHorizonActive")]
        [AppKitDefaultValue(false)]
        [AppKitNoCorrectionValue(false)]
        [AppKitCorrectionActivation]
        [AnalyticsCorrectionActivation]
        bool Active { get; set; }

        /// <summary>
        /// The validator limits the angle to -45 through 45, the same range GetAngle folds into.
        /// </summary>
        [AppKitKey("KeystoningHorizon")]
        [AppKitDefaultValue(0f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -45f, 45f)]
        float Horizon { get; set; }
    }
}
