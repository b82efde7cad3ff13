using System.ComponentModel.Composition;

using PelveNex;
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
    public class WhiteBalanceRawInputImageColorValidator : ICorrectionSettingsValidator
    {
        public ValidatorCompatibility Compatibility
        {
            get
            {
                return ValidatorCompatibility.WhenBatchProcessingItem | ValidatorCompatibility.WhenPreviewProcessingItem;
            }
        }

        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            // Data that is not an IDopItem, or whose source is not a single raw source, is left
            // untouched.
            var dopItem = data as IDopItem;
            if (dopItem != null)
            {
                // On doit supprimer le color dans le cas RAW (color Picking RAW) sinon on va
                // sentir le parametre au moteur

                var source = dopItem.Source as IDopSingleSource;
                if (source != null  &&  source.Metadata.IsRaw == true)	// On s'occupe seulement du cas RAW
                {
                    // RawDeprecatedColor est deprecate et ne sera jamais utilisé et doit être toujours envoyé en transparent
                    var colorDepre = correctionsParameters.GetCorrectionParameter<IWhiteBalanceCorrectionRaw>(c => c.RawDeprecatedColor);

                    // RawColor : la seule valeur qu'on doit trammer pour le picking WB en RAW
                    var color = correctionsParameters.GetCorrectionParameter<IWhiteBalanceCorrectionRaw>(c => c.RawColor);

                    // si une RawColor est pickée, on met la RawDeprecatedColor en transparent
                    if (color.HasValue)
                    {
                        // A picked colour takes precedence. The deprecated colour is blanked and
                        // nothing else is touched.
                        if (color.GetValue<Color>() != Color.Transparent)
                        {
                            colorDepre.SetValue(Color.Transparent, true);
                            return;
                        }
                        else
                        {
                            // Si la valeur est à transparent, on nettoie aussi ce qui est envoyé au moteur (sansfeedback)
                            color.SetValue(Color.Transparent, true);
                        }
                    }
                }
            }
        }
    }
}
