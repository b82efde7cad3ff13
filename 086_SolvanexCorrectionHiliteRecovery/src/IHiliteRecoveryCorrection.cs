using System.ComponentModel;
using PelveNex.CorrectionEngine.Settings;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Converters;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.CorrectionEngine.Settings.Validators;

namespace Solvanex.Correction.HiliteRecovery
{
    public interface IHiliteRecoveryCorrection : IBaseCorrection
    {
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IHiliteRecoveryCorrection" /> is active.
        /// </summary>
        /// <value><c>true</c> if active; otherwise, <c>false</c>.</value>
        [AppKitDefaultValue(false)]
        [AppKitKey("ExposureActive")]
        [AppKitNoCorrectionValue(false)]
        [AppKitCorrectionActivation]
        bool Active
        {
            // Both Active and ExposureActive keys refer to this flag; it switches the whole
            // correction on and off.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the hilite mode.
        /// </summary>
        /// <value>The hilite mode.</value>
        [AppKitKey("ExposureAutoMode")]
        [AppKitDefaultValue(HiliteRecoveryMode.None)]
        [TypeConverter(typeof(AppKitEnumConverter))]
        HiliteRecoveryMode Mode
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the exposure bias.
        /// </summary>
        /// <value>The exposure bias.</value>
        [AppKitKey("ExposureBias")]
        [AppKitDefaultValue(0d)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -4f, 4f)]
        float ExposureBias
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the value of the exposure bias computed by the analysis.
        /// </summary>
        [AppKitKey("ExposureBias", AppKitKeyType.Output)]
        float ExposureBiasOutput { get; set; }
    }
}
