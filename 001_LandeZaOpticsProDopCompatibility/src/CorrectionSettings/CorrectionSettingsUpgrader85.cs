/*
 * Upgrades correction settings from 8.2 to 8.5 by forcing fixed values for the framing, edge
 * texturing and texturing options. Upgrade rejects null settings and then runs three independent
 * steps. A step acts when the settings type is Standard or when the settings hold that feature's
 * Active key. It writes its values into Base, replacing whatever was there.
 */
using System;
using System.ComponentModel.Composition;

using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.DopCompatibility.V8.CorrectionSettings
{
    [ExportModuleType]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CorrectionSettingsUpgrader85 : ICorrectionSettingsUpgrader
    {
        private static readonly Version SourceVersion = new Version(8, 2);
        public Version FromVersion { get { return SourceVersion; } }
        private static readonly Version TargetVersion = new Version(8, 5);
        public Version ToVersion { get { return TargetVersion; } }

        public void Upgrade(IOverridableCorrectionSettings settings, SettingsType type, ImageType imageType)
        {
            if (settings == null)
                throw new ArgumentNullException("settings");
            // The three steps write disjoint keys, so their order does not change the result.
            UpdateFramingSettingsIfNeeded(settings, type);
            UpdateEdgeDefectsSettingsIfNeeded(settings, type);
            UpdateTexturingSettingsIfNeeded(settings, type);
        }

        private void UpdateFramingSettingsIfNeeded(IOverridableCorrectionSettings settings, SettingsType type)
        {
            // This applies to every LANDEZA preset, and to any other preset that already has the
            // FramingActive key. The values are written to Base and overwrite whatever is already
            // there.
            if (type == SettingsType.Standard|| settings.ContainsKey("FramingActive"))
            {
                    settings.Base["FramingScaleFactor"] = 0.25f;
                    settings.Base["FramingOutside"] = false;
                    settings.Base["FramingApplyToning"] = false;
            }
        }


        private void UpdateEdgeDefectsSettingsIfNeeded(IOverridableCorrectionSettings settings, SettingsType type)
        {
            // A preset that is not Standard and lacks EdgeTexturingActive is left as it is.
            // Otherwise the position becomes the Random string and toning is turned off.
            if (type == SettingsType.Standard || settings.ContainsKey("EdgeTexturingActive"))
            {
                settings.Base["EdgeTexturingPosition"] = "Random";
                settings.Base["EdgeTexturingApplyToning"] = false;
            }
        }

        private void UpdateTexturingSettingsIfNeeded(IOverridableCorrectionSettings settings, SettingsType type)
        {
            // Only toning is reset here; the other texturing keys keep whatever value they had.
            if (type == SettingsType.Standard || settings.ContainsKey("TexturingActive"))
            {
                settings.Base["TexturingApplyToning"] = false;
            }
        }
    }
}
