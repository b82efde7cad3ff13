/*
 * Moves settings from version 10.1 to 10.2 by folding any KeystoningHorizon value whose magnitude
 * exceeds 45 back into the range -45 to 45. Base and Overrides are each handled on their own.
 * Values at or inside ±45 are left as they are.
 */
using System;
using System.ComponentModel.Composition;
using DopCorrectionEngine.Settings.IO.Log;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.DopCompatibility.V10.CorrectionSettings
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CorrectionSettingsUpgrader102 : ICorrectionSettingsUpgrader
    {
        private static readonly Version SourceVersion = new Version(10, 1);
        private static readonly Version TargetVersion = new Version(10, 2);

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
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            FixHorizonRange(settings);
        }

        private void FixHorizonRange(IOverridableCorrectionSettings settings)
        {
            foreach (var dict in new[] { settings.Base, settings.Overrides })
            {
                object value;
                if (dict.TryGetValue("KeystoningHorizon", out value))
                {
                    try
                    {
                        var d = Convert.ToDouble(value);
                        if (Math.Abs(d) > 45)
                        {
                            // Subtracting the nearest multiple of 90 brings the value into [-45,
                            // 45]. For example, 80 becomes -10 and -100 becomes -10. 135 becomes
                            // -45, because Math.Round rounds 1.5 to the even 2. The stored value
                            // becomes a double.
                            dict["KeystoningHorizon"] = d - Math.Round(d / 90) * 90;
                        }
                    }
                    catch (FormatException ex)
                    {
                        // Only a FormatException is caught. The value is logged and left
                        // unchanged, and the loop moves on to the next layer. Any other conversion
                        // exception propagates to the caller.
                        PelveNex.Logger.Extension.Log.Helper.CorrectionSettings().Warn(ex, "Unable to convert source value '{0}' to double type", value);
                    }

                }
            }
        }
    }
}
