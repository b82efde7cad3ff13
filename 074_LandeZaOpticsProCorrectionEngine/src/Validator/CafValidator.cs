/*
 * Validator that sets OutputProfileID for items whose source is an IDopFileSource. The value is
 * the source's CafId when HasInstalledCaf is true, and an empty string otherwise. Data that is not
 * an IDopItem, or an item whose source is not a file source, leaves the settings untouched. It
 * applies to both preview and batch processing, and MEF shares one instance.
 */
using System.ComponentModel.Composition;

using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.CorrectionEngine.Settings.Validator
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CafValidator : ICorrectionSettingsValidator
    {
        /// <inheritdocs />
        public ValidatorCompatibility Compatibility
        {
            get { return ValidatorCompatibility.WhenPreviewProcessingItem | ValidatorCompatibility.WhenBatchProcessingItem; }
        }

        /// <inheritdocs />
        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            var dopItem = data as IDopItem;

            if (dopItem == null)
            {
                return;
            }

            var source = dopItem.Source as LandeZa.OpticsPro.Interfaces.IDopFileSource;

            if (source == null)
            {
                return;
            }

            var toAdd = correctionsParameters.CorrectionSettings;

            if (source.HasInstalledCaf)
            {
                toAdd.Add("OutputProfileID", source.CafId);
            }
            else
            {
                toAdd.Add("OutputProfileID", string.Empty);
            }
        }
    }
}
