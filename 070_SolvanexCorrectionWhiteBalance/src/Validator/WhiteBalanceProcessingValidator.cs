using System.ComponentModel.Composition;

using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.Extensibility;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces;

namespace Solvanex.Correction.WhiteBalance.Validator
{
    /// <summary>
    /// A single shared instance serves every item, so it keeps no per-item state.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class WhiteBalanceProcessingValidator : ICorrectionSettingsValidator
    {
        public ValidatorCompatibility Compatibility
        {
            get
            {
                return ValidatorCompatibility.WhenBatchProcessingItem | ValidatorCompatibility.WhenPreviewProcessingItem;
            }
        }

        /// <summary>
        /// Any preset except ManualOrCustom forces both Auto flags on and removes the manual
        /// temperature and tint. A missing preset or ManualOrCustom forces both flags off.
        /// </summary>
        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            var rawPreset = correctionsParameters.GetCorrectionParameter<IWhiteBalanceCorrectionRaw>(c => c.RawPreset);
            var tempAuto = correctionsParameters.GetCorrectionParameter<IWhiteBalanceCorrectionRaw>(c => c.RawTemperatureAuto);
            var tintAuto = correctionsParameters.GetCorrectionParameter<IWhiteBalanceCorrectionRaw>(c => c.RawTintAuto);

            if (rawPreset.HasValue && ((WhiteBalanceColorPreset)rawPreset.GetValue()) != WhiteBalanceColorPreset.ManualOrCustom)
            {
                // le mode non-manual transforme la WB en mode auto
                tempAuto.SetValue(true, true);
                tintAuto.SetValue(true, true);

                // on supprime la valeur des liftgamma
                var rawTemp = correctionsParameters.GetCorrectionParameter<IWhiteBalanceCorrectionRaw>(c => c.RawTemperature);
                var rawTint = correctionsParameters.GetCorrectionParameter<IWhiteBalanceCorrectionRaw>(c => c.RawTint);

                // on supprime en s'assurant que la valeur existe
                rawTemp.RemoveValue(true);
                rawTint.RemoveValue(true);

                // The base settings cast assumes an overridable settings object whose Base is a
                // string-keyed dictionary. Any other shape throws here.
                if (rawTemp.HasValue || rawTint.HasValue)
                {
                    // on remove les clés de raw et tint des baseValues => on utilise pas la méthode présente dans l'interface car le RemoveValue fonctionne seulement en non SerialMode
                    var overrideds = ((IOverridableCorrectionSettings)correctionsParameters.CorrectionSettings).Base;
                    overrideds.Remove(correctionsParameters.GetCorrectionParameter<IWhiteBalanceCorrectionRaw>(c => c.RawTemperature).AppKitKey);
                    overrideds.Remove(correctionsParameters.GetCorrectionParameter<IWhiteBalanceCorrectionRaw>(c => c.RawTint).AppKitKey);
                }
            }
            else
            {
                // on désactive le mode auto en envoyant la valeur false
                tempAuto.SetValue(false, true);
                tintAuto.SetValue(false, true);
            }
        }
    }
}
