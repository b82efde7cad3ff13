/*
 * Validator that adds two integer settings for an item: LoadRotation, derived from the source's
 * metadata rotation through ExifHelper, and UserRotation, taken from the item's own Rotation. Data
 * that is not an IDopItem adds nothing. It applies to both preview and batch processing.
 */
using System.ComponentModel.Composition;

using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.CorrectionEngine.Settings.Validator
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RotationValidator : ICorrectionSettingsValidator
    {
        /// <inheritdocs />
        public ValidatorCompatibility Compatibility
        {
            get { return ValidatorCompatibility.WhenPreviewProcessingItem | ValidatorCompatibility.WhenBatchProcessingItem; }
        }

        /// <inheritdocs />
        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            var item = data as IDopItem;

            if (item == null)
            {
                return;
            }

            var toAdd = correctionsParameters.CorrectionSettings;
            toAdd.Add("LoadRotation", GetLoadRotation(item));
            toAdd.Add("UserRotation", GetUserRotation(item));
        }

        private int GetLoadRotation(IDopItem item)
        {
            // Falls back to ImageRotation.None when the item has no source, the source is not a
            // metadata holder, or its metadata is null.
            var rotation = ImageRotation.None;

            if (item.Source != null)
            {
                var holder = item.Source as IDopMetadataHolder;
                if (holder != null && holder.Metadata != null)
                {
                    // A missing metadata rotation is passed on as 1.
                    rotation = ExifHelper.GetRotationFromExif(holder.Metadata.Rotation.GetValueOrDefault(1));
                }
            }

            return (int)rotation;
        }

        private int GetUserRotation(IDopItem item)
        {
            // Converts the item's Rotation to int directly, with no metadata lookup.
            return (int)item.Rotation;
        }
    }
}
