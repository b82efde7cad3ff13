/*
 * When an item loads and its perspective correction has "keep original size" set, this rewrites
 * its settings into the non-keep-size form. It asks the conversion helper for a new crop, using
 * the image path and the item's profile path. On success it takes the converted crop rectangle; on
 * failure it turns auto crop on instead. It then clears keep-original-size, turns keystoning off
 * when only defaults are set, and drops the perspective scale. Data that is not an IDopItem with
 * an IDopFileSource is only logged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.DopCompatibility.V10.CorrectionSettings;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Cache;
using PelveNex.CorrectionEngine.Correction;
using PelveNex.CorrectionEngine.Interfaces.Correction;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;
using Solvanex.Correction.Crop;
using Solvanex.Correction.Perspective;

namespace LandeZa.OpticsPro.DopCompatibility.V10.Validators
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ManualCropConversionValidator : ICorrectionSettingsValidator
    {
        private readonly Lazy<IProfilesCache> profilesCache;
        private readonly IParameterConversionsHelper conversionsHelper;
        /// <summary>
        /// Used here only to tell whether the keystoning values differ from the 10.0 defaults.
        /// </summary>
        private readonly CorrectionSettingsUpgrader100 settingsUpgrader100;

        [ImportingConstructor]
        public ManualCropConversionValidator(Lazy<IProfilesCache> profilesCache, CorrectionSettingsUpgrader100 settingsUpgrader100)
            : this(profilesCache, ParameterConversionsHelper.Instance, settingsUpgrader100)
        {
        }

        internal ManualCropConversionValidator(Lazy<IProfilesCache> profilesCache, IParameterConversionsHelper conversionsHelper, CorrectionSettingsUpgrader100 settingsUpgrader100)
        {
            if (profilesCache == null)
            {
                throw new ArgumentNullException(nameof(profilesCache));
            }

            if (conversionsHelper == null)
            {
                throw new ArgumentNullException(nameof(conversionsHelper));
            }

            if (settingsUpgrader100 == null)
            {
                throw new ArgumentNullException(nameof(settingsUpgrader100));
            }

            this.profilesCache = profilesCache;
            this.conversionsHelper = conversionsHelper;
            this.settingsUpgrader100 = settingsUpgrader100;
        }

        /// <summary>
        /// Applies when an item is loaded.
        /// </summary>
        public ValidatorCompatibility Compatibility => ValidatorCompatibility.WhenLoadingItem;

        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            var dopItem = data as IDopItem;

            if (dopItem != null)
            {
                var fileSource = dopItem.Source as IDopFileSource;

                if (fileSource != null)
                {
                    var keepOriginalSize = correctionsParameters.GetCorrectionParameter<IPerspectiveCorrection>(x => x.PerspectiveKeepOriginalSize);

                    // Only an explicit true triggers conversion; a false or unset value leaves the
                    // settings untouched.
                    if (keepOriginalSize.HasValue && (bool)keepOriginalSize.GetValue()) // needs conversion
                    {
                        ConvertKeystoningMode(fileSource, correctionsParameters);
                    }
                }
                else
                {
                    Log.Helper.Settings().Warn("ManualCropConversionValidator - Invalid dopItem.Source (not an IDopFileSource)");
                }
            }
            else
            {
                Log.Helper.Settings().Warn("ManualCropConversionValidator - Invalid data object (not an IDopItem)");
            }
        }

        private void ConvertKeystoningMode(IDopFileSource fileSource, ICorrectionsParameters correctionsParameters)
        {
            // The profile is looked up only when the source has a CAF ID, and it is released right
            // after its file path is read, so the conversion works from the path string alone.
            var profile = string.IsNullOrEmpty(fileSource.CafId) ? null : profilesCache.Value.GetProfile(fileSource.CafId, true);
            var fileFullPath = fileSource.FullPath;
            // With no profile, the conversion gets an empty CAF path.
            var cafFullPath = profile?.FilePath ?? string.Empty;
            var inputDictionary = correctionsParameters.CorrectionSettings;
            if (profile != null)
            {
                profilesCache.Value.ReleaseProfile(profile);
            }

            IDictionary<string, object> outputDictionary;

            bool converted = DoConversion(fileFullPath, inputDictionary, cafFullPath, out outputDictionary);

            // The cast assumes the settings support base and override layers; any other
            // implementation throws InvalidCastException here.
            var overridableSettings = (IOverridableCorrectionSettings)correctionsParameters.CorrectionSettings;
            if (converted)
            {
                // crop
                var cropToParam = correctionsParameters.GetCorrectionParameter<ICropCorrection>(x => x.CropRectangle);
                // If the conversion output has no crop rectangle, the existing crop value is kept.
                if (outputDictionary.ContainsKey(cropToParam.AppKitKey))
                {
                    ReplaceValue(overridableSettings, cropToParam.AppKitKey, outputDictionary[cropToParam.AppKitKey]);
                }
            }
            else
            {
                // crop to auto...
                var cropAutoParam = correctionsParameters.GetCorrectionParameter<ICropCorrection>(x => x.CropAuto);
                ReplaceValue(overridableSettings, cropAutoParam.AppKitKey, true);
            }

            // update settings only for Manual Crop
            var perspectiveKeepOriginalSizeParam = correctionsParameters.GetCorrectionParameter<IPerspectiveCorrection>(x => x.PerspectiveKeepOriginalSize);
            // Writing false to the base layer and removing any override makes the effective value
            // false in both layers.
            overridableSettings.Base[perspectiveKeepOriginalSizeParam.AppKitKey] = false;
            overridableSettings.Overrides.Remove(perspectiveKeepOriginalSizeParam.AppKitKey);

            // This check runs after keep-original-size was cleared, so that flag no longer counts
            // as a custom value.
            if (settingsUpgrader100.HasKeystoningCustomValues(overridableSettings) == false)
            {
                // deactivate keystoning if DOP 10.0 defaults
                var perspectiveActiveParam = correctionsParameters.GetCorrectionParameter<IPerspectiveCorrection>(x => x.Active);
                ReplaceValue(overridableSettings, perspectiveActiveParam.AppKitKey, false);
            }

            var perspectiveScaleParam = correctionsParameters.GetCorrectionParameter<IPerspectiveCorrection>(x => x.Scale);
            // Scale is removed from both layers, so no stored scale value remains.
            overridableSettings.Base.Remove(perspectiveScaleParam.AppKitKey);
            overridableSettings.Overrides.Remove(perspectiveScaleParam.AppKitKey);
        }

        /// <summary>
        /// Writes into whichever layer currently supplies the key. If the key is overridden, only
        /// the override changes; otherwise the base value changes. A key the settings do not
        /// contain is ignored rather than added.
        /// </summary>
        internal void ReplaceValue(IOverridableCorrectionSettings settings, string key, object value)
        {
            if (settings.ContainsKey(key))
            {
                if (settings.Overrides.ContainsKey(key))
                {
                    settings.Overrides[key] = value;
                }
                else
                {
                    settings.Base[key] = value;
                }
            }
        }

        /// <summary>
        /// Any exception from the helper becomes a false result with null output, which sends the
        /// caller to the auto-crop branch.
        /// </summary>
        private bool DoConversion(string inputImagePath, IDictionary<string, object> inputDictionary, string cafPath, out IDictionary<string, object> outputDictionary)
        {
            try
            {
                return conversionsHelper.TryConvertManualCropFromKeystoningKeepSizeToKeystoningBoundingBox(inputImagePath, inputDictionary, cafPath, out outputDictionary);
            }
            catch (Exception ex)
            {
                Log.Helper.Settings().Warn(ex, "Unable to convert Manual crop to non-Keep original size keystoning");
                outputDictionary = null;
                return false;
            }
        }
    }
}
