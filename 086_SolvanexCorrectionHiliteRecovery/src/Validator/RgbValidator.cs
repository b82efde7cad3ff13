/*
 * Settings validator that resets the hilite recovery mode to None when the item's source metadata
 * says the image is not RAW, so automatic modes stay on RAW items only. Data that is not an
 * IDopItem, or whose source exposes no metadata holder, leaves the parameters untouched.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Settings;
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace Solvanex.Correction.HiliteRecovery.Validator
{
    /// <summary>
    /// Validator for RGB
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RgbValidator : ICorrectionSettingsValidator
    {
        public ValidatorCompatibility Compatibility
        {
            get
            {
                return ValidatorCompatibility.All;
            }
        }

        /// <summary>
        /// Validates correction settings
        /// </summary>
        /// <param name="correctionsParameters">Correction parameters</param>
        /// <param name="data">Data (should be an IDopItem)</param>
        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            // The engine passes data as object, so anything else makes the validator a no-op.
            IDopItem dopItem = data as IDopItem;

            if (dopItem == null)
            {
                return;
            }

            IDopMetadataHolder dopMetadataHolder = dopItem.Source as IDopMetadataHolder;

            if (dopMetadataHolder == null)
            {
                return;
            }

            if (!dopMetadataHolder.Metadata.IsRaw)
            {
                ICorrectionParameter correctionParameter = correctionsParameters.GetCorrectionParameter<IHiliteRecoveryCorrection>(c => c.Mode);

                // Only overwrites an existing Mode value, so parameter sets that never specified a
                // mode stay without one.
                if (correctionParameter.HasValue)
                {
                    correctionParameter.SetValue(HiliteRecoveryMode.None);
                }
            }
        }
    }
}
