/*
 * When the initial preset is applied, this validator can replace an item's base settings with a
 * scene-mode preset. This happens only if scene-mode auto-apply is on, the item's source is a RAW
 * image, and the body ID matches one constant. The EXIF exposure program is mapped through a fixed
 * table to a preset file name. The first preset whose UniqueName has that file name has its
 * correction settings applied to the item's base settings. Both services are held lazily and are
 * resolved only when an item gets that far.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

using PelveNex.CorrectionEngine.Settings.Interfaces;

using PostSharp.Patterns.Contracts;

using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.Presets;
using LandeZa.OpticsPro.Interfaces.Preferences;

using System.Linq;
using System.IO;

namespace LandeZa.OpticsPro.Presets
{
    /// <summary>
    ///   Validator responsible for LandeZaOne preset correction settings.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LandeZaOneSceneModeValidator : ICorrectionSettingsValidator
    {
        /// <summary>
        /// Compared with the metadata body ID; a missing ID is read as 0 and so never matches.
        /// </summary>
        private const long LandezaOneBodyId = 0x4269L;

        /// <summary>
        /// Maps each exposure program to a preset file name. Five programs share the Auto preset.
        /// Names are compared, ignoring case, with the file-name part of each preset's UniqueName.
        /// </summary>
        private static readonly IDictionary<ExifExposureProgram, string> ExposureProgramPresets = new Dictionary<ExifExposureProgram, string>
            {
                { ExifExposureProgram.CreativeProgram , "1 - LandeZa ONE - Auto.preset" },
                { ExifExposureProgram.PortraitMode    , "2 - LandeZa ONE - Portrait.preset" },
                { ExifExposureProgram.LandscapeMode   , "3 - LandeZa ONE - Landscape.preset" },
                { ExifExposureProgram.NightMode       , "4 - LandeZa ONE - Night.preset" },
                { ExifExposureProgram.ActionProgram   , "5 - LandeZa ONE - Sport.preset" },
                { ExifExposureProgram.NormalProgram   , "1 - LandeZa ONE - Auto.preset" },
                { ExifExposureProgram.AperturePriority, "1 - LandeZa ONE - Auto.preset" },
                { ExifExposureProgram.ShutterPriority , "1 - LandeZa ONE - Auto.preset" },
                { ExifExposureProgram.NotDefined      , "1 - LandeZa ONE - Auto.preset" }
            };

        /// <summary>
        /// Value is read only in the apply step, after a preset has been found.
        /// </summary>
        private readonly Lazy<ICorrectionSettingsService> correctionSettingsService;

        /// <summary>
        /// Value is read only in GetPreset, so items that fail an earlier check never resolve it.
        /// </summary>
        private readonly Lazy<IPresetService> presetService;

        private readonly IUISettings settings;

        [ImportingConstructor]
        public LandeZaOneSceneModeValidator(
            [NotNull] Lazy<ICorrectionSettingsService> correctionSettingsService,
            [NotNull] Lazy<IPresetService> presetService,
            [NotNull] IUISettings settings
            )
        {
            this.correctionSettingsService = correctionSettingsService;
            this.presetService = presetService;
            this.settings = settings;
        }

        #region ICorrectionSettingsValidator Members

        /// <summary>
        /// Limits this validator to the initial preset application.
        /// </summary>
        public ValidatorCompatibility Compatibility
        {
            get { return ValidatorCompatibility.WhenApplyingInitialPreset; }
        }

        /// <summary>
        /// Each check must pass before the next: data must be an IDopItem, its Source a metadata
        /// holder, auto-apply on, the metadata RAW, and the body ID matching. If any check fails,
        /// nothing changes.
        /// </summary>
        public void ValidateSettings([NotNull] ICorrectionsParameters correctionsParameters, [NotNull] object data)
        {
            var item = data as IDopItem;
            if (item != null)
            {
                var metadataHolder = item.Source as IDopMetadataHolder;
                // The auto-apply setting is tested before any metadata is read.
                if (this.settings.AutoApplySceneModePresets && metadataHolder != null && metadataHolder.Metadata.IsRaw)
                {
                    var bodyId = metadataHolder.Metadata.BodyId;
                    if (bodyId.GetValueOrDefault(0) == LandezaOneBodyId)
                    {
                        var ep = metadataHolder.Metadata.ExposureProgram;
                        // A missing exposure program becomes 0. IsDefined rejects any raw value
                        // that has no enum member before the table lookup.
                        var program = (ExifExposureProgram)ep.GetValueOrDefault(0);
                        if (Enum.IsDefined(typeof(ExifExposureProgram), program))
                        {
                            var preset = this.GetPresetFromExposureProgram(program);
                            if (preset != null)
                            {
                                // The cast requires item.Settings to be a CorrectionSettings, or
                                // an InvalidCastException is thrown; the preset's settings are
                                // applied onto its Base.
                                this.correctionSettingsService.Value.ApplyCorrectionSettings(preset.CorrectionSettings, ((CorrectionSettings)item.Settings).Base, false);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns null when the program has no entry in the table or no preset has the mapped file
        /// name.
        /// </summary>
        private IPreset GetPresetFromExposureProgram(ExifExposureProgram program)
        {
            string presetName;
            if (ExposureProgramPresets.TryGetValue(program, out presetName))
            {
                return this.GetPreset(presetName);
            }

            return null;
        }

        private IPreset GetPreset(string name)
        {
            // Linear search in the order of the service's preset list. For example, a UniqueName
            // of Presets/2 - LANDEZA ONE - PORTRAIT.preset matches the PortraitMode entry.
            return this.presetService.Value.Presets.FirstOrDefault(x => name.Equals(Path.GetFileName(x.UniqueName), StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
