/*
 * Shared MEF part that turns on the EnableNoiseLimitation correction parameter only when the
 * setting allows it and the processed item's source carries raw metadata.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using Solvanex.Correction.Lighting.Properties;

namespace Solvanex.Correction.Lighting.Validator
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class EnableNoiseLimitationValidator : LightingV3CorrectionOptimizationValidatorBase
    {
        [ImportingConstructor]
        public EnableNoiseLimitationValidator() : this(Settings.Default.EnableNoiseLimitation)
        {
        }

        internal EnableNoiseLimitationValidator(bool isEnabled) : base(x => x.EnableNoiseLimitation, isEnabled)
        {
        }

        /// <summary>
        /// Every failed step returns false, so the setting alone never enables this for non-raw or
        /// unrecognised data.
        /// </summary>
        protected override bool GetIsEnabledValue(object data)
        {
            if (base.GetIsEnabledValue(data))
            {
                var solvanexItem = data as IDopItem;

                if (solvanexItem != null)
                {
                    // A source without metadata holder support counts as not raw.
                    var holder = solvanexItem.Source as IDopMetadataHolder;
                    return holder != null && holder.Metadata.IsRaw;
                }
            }

            return false;
        }
    }
}
