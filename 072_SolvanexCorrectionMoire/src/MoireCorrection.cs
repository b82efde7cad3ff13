/*
 * Declares the moire correction settings as an interface whose attributes give each property a
 * settings key, a default and a validation range, plus a shared class that only stores the values.
 * Active defaults to false, automatic mode to true, and the manual intensity to 0 within 0 to 100.
 */
using PelveNex.CorrectionEngine.Settings;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.CorrectionEngine.Settings.Validators;
using PelveNex.Extensibility;
using Solvanex.Correction.Common.Analytics;
using Solvanex.Correction.Moire.Properties;
using System.ComponentModel.Composition;

namespace Solvanex.Correction.Moire
{
    public interface IMoireCorrection : IBaseCorrection
    {
        [AppKitKey("NoiseRemoveMoireActive")]
        [AppKitDefaultValue(false)]
        [AppKitNoCorrectionValue(false)]
        [AppKitCorrectionActivation]
        [AnalyticsCorrectionActivation]
        bool Active { get; set; }

        [AppKitKey("NoiseRemoveMoireAuto")]
        [AppKitDefaultValue(true)]
        bool RemoveMoireAuto { get; set; }

        [AppKitKey("NoiseRemoveMoireIntensity")]
        [AppKitDefaultValue(0f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), 0f, 100f)]
        float MoireIntensity { get; set; }

        /// <summary>
        /// Uses the intensity key but is marked as feedback; the palette view model reads it as the
        /// intensity reported by processing while automatic mode is on.
        /// </summary>
        [AppKitKey("NoiseRemoveMoireIntensity", AppKitKeyType.FeedBack)]
        float MoireIntensityOutput { get; set; }
    }

    [Shared]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class MoireCorrection : IMoireCorrection, ICorrectionDescriptor<IMoireCorrection>
    {
        public bool Active { get; set; }

        public bool RemoveMoireAuto { get; set; }

        public float MoireIntensity { get; set; }

        public float MoireIntensityOutput { get; set; }
    }
}
