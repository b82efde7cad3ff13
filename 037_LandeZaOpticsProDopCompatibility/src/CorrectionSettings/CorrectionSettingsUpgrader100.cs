/*
 * Moves correction settings saved at version 9.1 to the 10.0 layout by editing them in place.
 * Upgrade runs a fixed sequence of private steps against one IOverridableCorrectionSettings. Each
 * step tests the SettingsType: Standard settings receive full defaults, while Preset settings are
 * mostly changed only where related keys already exist. The steps share state only through the
 * settings object, so their order matters. The class holds only static read-only fields, so the
 * single shared instance can serve every call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

using DopCorrectionEngine.Settings.IO.Log;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility.Attributes;
using PelveNex.Helpers;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.DopCompatibility.V10.CorrectionSettings
{
    [ExportModuleType]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CorrectionSettingsUpgrader100 : ICorrectionSettingsUpgrader
    {
        #region Fields

        /// <summary>
        /// Written to OutputImageMaxSize for Standard settings and for presets that carry
        /// KeystoningActive.
        /// </summary>
        private const float OutputImageMaxSizeDefaultValue = 300f;
        /// <summary>
        /// FromVersion and ToVersion expose this pair, which places this upgrader as the 9.1 to
        /// 10.0 step.
        /// </summary>
        private static readonly Version SourceVersion = new Version(9, 1);
        private static readonly Version TargetVersion = new Version(10, 0);

        #endregion

        #region Properties

        public Version FromVersion
        {
            get { return SourceVersion; }
        }

        public Version ToVersion
        {
            get { return TargetVersion; }
        }

        #endregion

        #region Methods

        public void Upgrade(IOverridableCorrectionSettings settings, SettingsType type, ImageType imageType)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            // Must run before RemoveKeystoningScaleFromPresetSettings, because
            // HasKeystoningCustomValues counts a KeystoningScale other than 100 as a custom value
            // and needs that key to still be present.
            SplitKeystoningActivation(type, settings);
            UpgradeWhiteBalance(settings, type);
            UpgradeKeystoningAndCrop(settings, type);
            RemoveKeystoningScaleFromPresetSettings(settings, type);
            ResetAutoCropForPresetSettings(settings, type);
            UpgradeLightingV3(settings, type);
            // Takes no settings type, so it runs for every type.
            UpgradeLightingV2Mode(settings);
            AddSelectiveToneV10(settings, type);
            // Follows AddSelectiveToneV10 so that, for presets without LightingActive, the copied
            // LightingV2 values replace the zero LightingV3 defaults written just before.
            EnableLightingV2Mode(settings, type);
            UpgradeClearViewSettings(settings, type);
            AddCreativeBlurMode(settings, type);
            AddMicroContrast(settings, type);
            AddSplitToning(settings, type);
        }

        /// <summary>
        /// Checks the keys in order and stops at the first non-neutral one: up-down, left-right and
        /// HV ratio against 0, then KeystoningScale against 100, then any nonzero entry of
        /// KeystoningPoints. Absent keys count as neutral. Example: UpDown 0, Scale 100 and Points
        /// {0, 0, 0} give false, while Scale 95 gives true. KeystoningPoints must hold a double[]
        /// or the cast throws.
        /// </summary>
        internal bool HasKeystoningCustomValues(IOverridableCorrectionSettings settings)
        {
            var result = new[] { "KeystoningUpDown", "KeystoningLeftRight", "KeystoningHVRatio" }.Any(x =>
                settings.ContainsKey(x) && Convert.ToDouble(settings[x]).IsDifferentThan(0));
            if (!result && settings.ContainsKey("KeystoningScale"))
            {
                result = Convert.ToDouble(settings["KeystoningScale"]).IsDifferentThan(100);
            }
            if (!result && settings.ContainsKey("KeystoningPoints"))
            {
                var points = (double[])settings["KeystoningPoints"];
                result = points.Length != 0 && points.Any(x => x.IsDifferentThan(0));
            }
            return result;
        }

        /// <summary>
        /// When keystoning was on, this splits it into two switches. KeystoningHorizonActive is
        /// true only if KeystoningHorizon exists and is nonzero. KeystoningActive stays true only
        /// if HasKeystoningCustomValues finds a non-neutral value, and that check ignores the
        /// horizon. Example: active with horizon 3 and every other value neutral yields
        /// HorizonActive true and KeystoningActive false. Blending intensity is then set to 100.
        /// </summary>
        private void SplitKeystoningActivation(SettingsType type, IOverridableCorrectionSettings settings)
        {
            var activeIsPresent = settings.ContainsKey("KeystoningActive");
            var hasHorizonValue = settings.ContainsKey("KeystoningHorizon");
            if (type == SettingsType.Standard)
            {
                // Standard settings get a false default first. Base.Add throws if the key is
                // already there, so the input must not carry it yet.
                settings.Base.Add("KeystoningHorizonActive", false);
            }
            if (activeIsPresent && (bool)settings["KeystoningActive"])
            {
                var horizonActive = false;
                if (hasHorizonValue && Convert.ToDouble(settings["KeystoningHorizon"]) != 0)
                {
                    horizonActive = true;
                }
                settings.Base["KeystoningHorizonActive"] = horizonActive;
                settings["KeystoningActive"] = HasKeystoningCustomValues(settings);
                settings.Base["KeystoningBlendingIntensity"] = 100f;
            }
        }

        private void UpgradeWhiteBalance(IOverridableCorrectionSettings settings, SettingsType type)
        {
            var whiteBalanceRawActive = settings.ContainsKey("WhiteBalanceRawActive");
            // Presets gain the empty colour array only if they carry WhiteBalanceRawActive. In
            // either case, an existing WhiteBalanceRawInputImageColor is kept.
            if (type == SettingsType.Standard ||
                (type == SettingsType.Preset && whiteBalanceRawActive))
            {
                if (!settings.ContainsKey("WhiteBalanceRawInputImageColor"))
                {
                    settings.Base.Add("WhiteBalanceRawInputImageColor", new double[0]);
                }
            }
        }

        /// <summary>
        /// Standard settings keep the original size. Presets that carry KeystoningActive do not,
        /// and presets without it are left alone. Any other type falls through the switch
        /// unchanged.
        /// </summary>
        private void UpgradeKeystoningAndCrop(IOverridableCorrectionSettings settings, SettingsType type)
        {
            switch (type)
            {
                case SettingsType.Standard:
                    ApplyKeystoningSettingsForCrop(settings.Base, true);
                    break;
                case SettingsType.Preset:
                    if (settings.ContainsKey("KeystoningActive"))
                    {
                        ApplyKeystoningSettingsForCrop(settings.Base, false);
                    }
                    break;
            }
        }

        private void ApplyKeystoningSettingsForCrop(Dictionary<string, object> settings, bool keystoningKeepOriginalSize)
        {
            settings["KeystoningKeepOriginalSize"] = keystoningKeepOriginalSize;
            settings["OutputImageMaxSize"] = OutputImageMaxSizeDefaultValue;
        }

        private void RemoveKeystoningScaleFromPresetSettings(IOverridableCorrectionSettings settings, SettingsType type)
        {
            // Taking the key out of both Base and Overrides removes it from the preset entirely,
            // whichever layer held it.
            if (type == SettingsType.Preset)
            {
                settings.Base.Remove("KeystoningScale");
                settings.Overrides.Remove("KeystoningScale");
            }
        }

        private void ResetAutoCropForPresetSettings(IOverridableCorrectionSettings settings, SettingsType type)
        {
            // Each layer is checked separately, and only an existing CropAuto entry is forced to
            // true. A preset without the key gains none.
            if (type == SettingsType.Preset)
            {
                if (settings.Base.ContainsKey("CropAuto"))
                {
                    settings.Base["CropAuto"] = true;
                }
                if (settings.Overrides.ContainsKey("CropAuto"))
                {
                    settings.Overrides["CropAuto"] = true;
                }
            }
        }

        private void UpgradeLightingV3(IOverridableCorrectionSettings settings, SettingsType type)
        {
            // Base.Add throws on a key already present, so LightingV3Intensity must be absent from
            // Standard settings and from presets whose Base holds LightingActive.
            if (type == SettingsType.Standard || settings.Base.ContainsKey("LightingActive"))
            {
                settings.Base.Add("LightingV3Intensity", 25f);
            }
        }

        private void UpgradeLightingV2Mode(IOverridableCorrectionSettings settings)
        {
            // Visits Base first, then the settings object itself viewed as a dictionary. The
            // legacy strengths map to a manual intensity: Slight gives 50, Medium 100 and Strong
            // 150, each switching the mode to Manual. A Manual mode keeps its values, and any
            // other mode skips to the next dictionary.
            foreach (var settingsDictionary in new IDictionary<string, object>[] { settings.Base, (IDictionary<string, object>)settings })
            {
                if (settingsDictionary.ContainsKey("LightingMode"))
                {
                    switch (settingsDictionary["LightingMode"].ToString())
                    {
                        case "Slight":
                            settingsDictionary["LightingV2Intensity"] = 50.0;
                            settingsDictionary["LightingMode"] = "Manual";
                            break;
                        case "Medium":
                            settingsDictionary["LightingV2Intensity"] = 100.0;
                            settingsDictionary["LightingMode"] = "Manual";
                            break;
                        case "Strong":
                            settingsDictionary["LightingV2Intensity"] = 150.0;
                            settingsDictionary["LightingMode"] = "Manual";
                            break;
                        case "Manual":
                            settingsDictionary["LightingV2Intensity"] = settingsDictionary["LightingV2Intensity"];
                            settingsDictionary["LightingMode"] = settingsDictionary["LightingMode"];
                            break;
                        default:
                            continue;
                    }
                }
            }
        }

        private void EnableLightingV2Mode(IOverridableCorrectionSettings correctionSettings, SettingsType settingsType)
        {
            foreach (var settings in new IDictionary<string, object>[] { correctionSettings.Base, (IDictionary<string, object>)correctionSettings })
            {
                // Acts only on dictionaries with SelectiveTonalControlActive. If LightingActive is
                // present, tone control is on and lighting is off, then lighting is switched on in
                // Manual mode at V2 intensity 0.
                if (settings.ContainsKey("SelectiveTonalControlActive"))
                {
                    if (settings.ContainsKey("LightingActive"))
                    {
                        if ((bool)settings["SelectiveTonalControlActive"] && !(bool)settings["LightingActive"])
                        {
                            settings["LightingActive"] = true;
                            settings["LightingMode"] = "Manual";
                            settings["LightingV2Intensity"] = 0.0;
                        }
                    }
                    else
                    {
                        // Without LightingActive, presets carry four LightingV2 values into
                        // LightingV3: black point, low-light gain as shadows, brightness amount as
                        // midtones, and high-light gain as highlights. The white point is set to
                        // 0.
                        if (settingsType == SettingsType.Preset)
                        {
                            settings["LightingV3BlackPoint"] = settings["LightingV2BlackPoint"];
                            settings["LightingV3Shadows"] = settings["LightingV2LoLightsGain"];
                            settings["LightingV3MidTones"] = settings["LightingV2BrightnessAmount"];
                            settings["LightingV3Highlights"] = settings["LightingV2HiLightsGain"];
                            settings["LightingV3WhitePoint"] = 0.0f;
                        }
                    }
                }
            }
        }

        private void AddSelectiveToneV10(IOverridableCorrectionSettings settings, SettingsType settingsType)
        {
            // Uses indexer writes, so existing values are replaced rather than rejected. Presets
            // get these zeros only if they carry SelectiveTonalControlActive.
            if (settingsType == SettingsType.Standard ||
                (settingsType == SettingsType.Preset && settings.ContainsKey("SelectiveTonalControlActive")))
            {
                settings.Base["LightingV3BlackPoint"] = 0.0f;
                settings.Base["LightingV3Shadows"] = 0.0f;
                settings.Base["LightingV3MidTones"] = 0.0f;
                settings.Base["LightingV3Highlights"] = 0.0f;
                settings.Base["LightingV3WhitePoint"] = 0.0f;
            }
        }

        private void UpgradeClearViewSettings(IOverridableCorrectionSettings settings, SettingsType type)
        {
            if (type == SettingsType.Standard)
            {
                // These haze defaults apply to Standard settings only: haze removal off, at
                // strength 50. As with the other Add calls, neither key may already exist.
                settings.Base.Add("HazeRemovalActive", false);
                settings.Base.Add("DehazingValue", 50.0f);
            }
        }

        private void AddCreativeBlurMode(IOverridableCorrectionSettings settings, SettingsType settingsType)
        {
            if (settingsType == SettingsType.Standard)
            {
                // Presets keep whatever blur mode they already hold.
                settings.Base["VignettedBlurMode"] = "Vignetting";
            }
            
        }

        private void AddSplitToning(IOverridableCorrectionSettings settings, SettingsType settingsType)
        {
            if (settingsType == SettingsType.Standard)
            {
                // Sets single-mode toning defaults: Gold for low lights and Sepia for highlights,
                // both at intensity 100 with desaturation disabled, and separation 0.5. Indexer
                // writes replace any existing values.
                settings.Base["ToningMode"] = "single";
                settings.Base["LowlightToningStyle"] = "Gold";
                settings.Base["LowlightToningIntensity"] = 100.0f;
                settings.Base["LowlightToningDisableDesaturation"] = true;
                settings.Base["HighlightToningStyle"] = "Sepia";
                settings.Base["HighlightToningIntensity"] = 100.0f;
                settings.Base["HighlightToningDisableDesaturation"] = true;
                settings.Base["HighlighsLowlightsSeparation"] = 0.5f;
            }
        }

        private void AddMicroContrast(IOverridableCorrectionSettings settings, SettingsType type)
        {
            if (type == SettingsType.Standard)
            {
                // Micro-contrast starts off, with every intensity at 0. These keys must not
                // already exist in Base.
                settings.Base.Add("ContrastEnhancementActive", false);
                settings.Base.Add("ContrastEnhancementGlobalIntensity", 0.0f);
                settings.Base.Add("ContrastEnhancementHighlightIntensity", 0.0f);
                settings.Base.Add("ContrastEnhancementMidlightIntensity", 0.0f);
                settings.Base.Add("ContrastEnhancementLowlightIntensity", 0.0f);
            }
        }

        #endregion
    }
}
