namespace LandeZa.OpticsPro.DopCompatibility.V8.CorrectionSettings
{
    using System;
    using System.ComponentModel.Composition;
    using LandeZa.OpticsPro.Interfaces;
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    /// <summary>
    /// 8.0 to 8.2 correction settings upgrader.
    /// </summary>
    [ExportModuleType]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CorrectionSettingsUpgrader82 : ICorrectionSettingsUpgrader
    {
        /// <summary>
        /// The source version.
        /// </summary>
        private static readonly Version SourceVersion = new Version(8, 0);

        /// <summary>
        /// The target version.
        /// </summary>
        private static readonly Version TargetVersion = new Version(8, 2);

        /// <summary>
        /// Gets the version from which this instance upgrade.
        /// </summary>
        /// <value>The version to upgrade from.</value>
        public Version FromVersion
        {
            get
            {
                return SourceVersion;
            }
        }

        /// <summary>
        /// Gets the version to which this instance upgrade.
        /// </summary>
        /// <value>The version to upgrade to.</value>
        public Version ToVersion
        {
            get
            {
                return TargetVersion;
            }
        }

        /// <summary>
        /// Upgrades the version of the specified settings.
        /// </summary>
        /// <param name="settings">The settings to upgrade.</param>
        /// <param name="type">The settings type.</param>
        /// <param name="imageType">Type of the image.</param>
        /// <exception cref="System.ArgumentNullException">If <paramref name="settings" /> is <code>null</code>.</exception>
        public void Upgrade(IOverridableCorrectionSettings settings, SettingsType type, ImageType imageType)
        {
            // Checked before anything is written, so a null argument leaves nothing half-upgraded.
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            // Only default settings receive the blur, framing, texture and edge-texture keys;
            // other settings types keep whatever they already hold for these effects.
            if (type == SettingsType.Standard)
            {
                // Every effect added here is written with its Active flag false, so upgraded
                // defaults keep rendering the same as before until a user enables one.
                this.AddDefaultCreativeBlurSettings(settings);
                this.AddDefaultFramingSettings(settings);
                this.AddDefaultTextureSettings(settings);
                this.AddDefaultEdgeTexturingSettings(settings);
            }

            // Placed after the default-only block, but it writes a different key, so the two steps
            // do not depend on each other's order.
            this.AddDefaultCreativeVignettingSettings(settings);
        }

        /// <summary>
        /// Adds the default creative blur settings.
        /// </summary>
        /// <param name="settings">The settings to add.</param>
        private void AddDefaultCreativeBlurSettings(IOverridableCorrectionSettings settings)
        {
            settings.Base["VignettedBlurActive"] = false;
            // Assumed normalised coordinates, matching the vignetting centre point set in the same
            // upgrade.
            settings.Base["VignettedBlurCenterPoint"] = new[] { 0.5f, 0.5f };
            settings.Base["VignettedBlurBlendFactor"] = 100;
            // A radius of 0 keeps the blur neutral even if it is later switched on without other
            // changes.
            settings.Base["VignettedBlurRadius"] = 0;
            settings.Base["VignettedBlurVignetteSize"] = 100;
            settings.Base["VignettedBlurRoundness"] = 50;
            settings.Base["VignettedBlurTransition"] = 50;
        }

        /// <summary>
        /// Adds the default framing settings.
        /// </summary>
        /// <param name="settings">The settings to adds.</param>
        private void AddDefaultFramingSettings(IOverridableCorrectionSettings settings)
        {
            settings.Base["FramingActive"] = false;
            // Frame and texture IDs are strings, unlike the numeric seeds; keep their types as
            // written when adding keys.
            settings.Base["FrameID"] = "1";
            settings.Base["FramingSeed"] = 0;
        }

        /// <summary>
        /// Adds the default texture settings.
        /// </summary>
        /// <param name="settings">The settings to add.</param>
        private void AddDefaultTextureSettings(IOverridableCorrectionSettings settings)
        {
            settings.Base["TexturingActive"] = false;
            settings.Base["TextureID"] = "grain4b";
            settings.Base["TexturingOpacity"] = 0.5f;
            settings.Base["TexturingSeed"] = 0;
        }

        /// <summary>
        /// Adds the default edge texturing settings.
        /// </summary>
        /// <param name="settings">The settings to add.</param>
        private void AddDefaultEdgeTexturingSettings(IOverridableCorrectionSettings settings)
        {
            settings.Base["EdgeTexturingActive"] = false;
            settings.Base["EdgeTextureID"] = "fuitelum1";
            settings.Base["EdgeTexturingOpacity"] = 0.5f;
            settings.Base["EdgeTexturingSeed"] = 0;
        }

        /// <summary>
        /// Adds the default creative vignetting settings.
        /// </summary>
        /// <param name="settings">The settings to add.</param>
        private void AddDefaultCreativeVignettingSettings(IOverridableCorrectionSettings settings)
        {
            // Runs for every settings type, so non-default settings also get a centred vignetting
            // point; any existing value is overwritten. The pair is assumed to be normalised x, y,
            // so 0.5, 0.5 is the image centre.
            settings.Base["ArtisticVignettingCenterPoint"] = new[] { 0.5f, 0.5f };
        }
    }
}
