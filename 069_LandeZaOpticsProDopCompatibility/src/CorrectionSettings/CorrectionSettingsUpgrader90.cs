/*
 * Rewrites stored correction settings from version 8.5 to 9.0 in place. The noise saturation keys
 * are removed from both Base and Overrides first. Default noise method and highlight keys are then
 * written into Base, and five float settings are rescaled. Each rescale goes through
 * UpgradeSetting, which visits Base and then Overrides and passes the stored value, converted to
 * float, to a per-key mapping. The three noise mappings are skipped while their matching auto flag
 * is present and true.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.DopCompatibility.V9.CorrectionSettings
{
    [ExportModuleType]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CorrectionSettingsUpgrader90 : ICorrectionSettingsUpgrader
    {
        private static readonly Version SourceVersion = new Version(8, 5);
        private static readonly Version TargetVersion = new Version(9, 0);

        public Version FromVersion
        {
            get { return SourceVersion; }
        }

        public Version ToVersion
        {
            get { return TargetVersion; }
        }

        public void Upgrade(IOverridableCorrectionSettings settings, SettingsType type, ImageType imageType)
        {
            // Only settings is checked; type is never read, and imageType only selects a branch
            // inside the mappings.
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            // These three steps run before any rescale and do not touch the rescaled keys, so
            // their order relative to the rescales does not matter. The defaults overwrite Base
            // unconditionally, so a second run resets both keys.
            this.RemoveNoiseSaturationSettings(settings);
            this.AddDefaultNoiseMethodSettings(settings);
            this.AddDefaultHLRActiveSetting(settings);

            // Each key is rescaled only where it already exists; absent keys are not created.
            this.UpgradeSetting<float>(settings, imageType, "LightingV2LocalContrastAmount", this.UpgradeMicroContrastValue);
            this.UpgradeSetting<float>(settings, imageType, "LightingV2HiLightsGain", this.UpgradeHighlightsValue);
            // The auto flag is read from settings itself rather than from the dictionary being
            // visited, so one decision applies to both Base and Overrides. For example,
            // NoiseLuminanceAuto = true makes the callback return false and leaves NoiseLuminance
            // untouched.
            this.UpgradeSetting<float>(settings, imageType, "NoiseLuminance", this.UpgradeNoiseLuminance, "NoiseLuminanceAuto", autoMode => !Convert.ToBoolean(autoMode));
            this.UpgradeSetting<float>(settings, imageType, "NoiseLuminanceContrast", this.UpgradeMultiply2, "NoiseLuminanceContrastAuto", autoMode => !Convert.ToBoolean(autoMode));
            this.UpgradeSetting<float>(settings, imageType, "NoiseChrominance", this.UpgradeMultiply2, "NoiseChrominanceAuto", autoMode => !Convert.ToBoolean(autoMode));
        }

        /// <summary>
        /// Convert.ChangeType throws when the stored value cannot become T, and the rewritten value
        /// is stored back as T. The auto check applies only when both the key and the callback are
        /// given.
        /// </summary>
        private void UpgradeSetting<T>(IOverridableCorrectionSettings settings, ImageType imageType, string replaceKey, Func<T, ImageType, T> replaceCallback, string shouldReplaceKey = null, Func<object, bool> shouldReplaceCallback = null)
        {
            var dictionaries = new[] { settings.Base, settings.Overrides };
            foreach (var dico in dictionaries)
            {
                if (dico.ContainsKey(replaceKey))
                {
                    var shouldReplace = true;
                    if (shouldReplaceKey != null && shouldReplaceCallback != null && settings.ContainsKey(shouldReplaceKey) && !shouldReplaceCallback(settings[shouldReplaceKey]))
                    {
                        shouldReplace = false;
                    }

                    if (shouldReplace)
                    {
                        dico[replaceKey] = replaceCallback((T)Convert.ChangeType(dico[replaceKey], typeof(T)), imageType);
                    }
                }
            }
        }

        /// <summary>
        /// For non-Raw images the mapping is piecewise linear and continuous at 30: 30 gives 45 on
        /// both branches, 10 gives 15, and 100 gives 100. This keeps a 0–100 input within 0–100.
        /// Raw values pass through unchanged.
        /// </summary>
        private float UpgradeNoiseLuminance(float value, ImageType imageType)
        {
            if (imageType != ImageType.Raw)
            {
                if (value < 30)
                {
                    return 1.5f * value;
                }
                else
                {
                    return (0.7857142857142857f * value) + 21.428571428571427f;
                }
            }

            return value;
        }

        /// <summary>
        /// Non-Raw values are doubled and capped at 100: 30 becomes 60 and 70 becomes 100. Raw
        /// values are unchanged.
        /// </summary>
        private float UpgradeMultiply2(float value, ImageType imageType)
        {
            if (imageType == ImageType.Raw)
            {
                return value;
            }

            return Math.Min(value * 2, 100);
        }

        /// <summary>
        /// Applies to every image type. Non-negative values are halved (40 becomes 20), and
        /// negative values are kept (-10 stays -10).
        /// </summary>
        private float UpgradeMicroContrastValue(float value, ImageType imageType)
        {
            return value >= 0 ? value / 2 : value;
        }

        private float UpgradeHighlightsValue(float value, ImageType imageType)
        {
            // Applies to every image type; for example, 50 becomes 30.
            return value * 0.6f;
        }

        private void RemoveNoiseSaturationSettings(IOverridableCorrectionSettings settings)
        {
            // Both keys are removed from both dictionaries, and each removal is guarded so a
            // missing key is simply skipped.
            var keysToRemove = new[] { "NoiseSaturation", "NoiseSaturationAuto" };
            foreach (var key in keysToRemove)
            {
                if (settings.Base.ContainsKey(key))
                {
                    settings.Base.Remove(key);
                }

                if (settings.Overrides.ContainsKey(key))
                {
                    settings.Overrides.Remove(key);
                }
            }
        }

        private void AddDefaultNoiseMethodSettings(IOverridableCorrectionSettings settings)
        {
            settings.Base["NoiseRemovalMethod"] = "standard";
        }

        private void AddDefaultHLRActiveSetting(IOverridableCorrectionSettings settings)
        {
            settings.Base["HLRActive"] = true;
        }
    }
}
