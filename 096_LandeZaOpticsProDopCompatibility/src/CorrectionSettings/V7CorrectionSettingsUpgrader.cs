/*
 * Migrates stored correction settings from version 1.0 to 8.0 by registering conditional rewrite
 * rules on an Upgrader and then applying them to the settings in a single ApplyUpgrades call. Each
 * Setup method adds rules for one feature area, choosing whether a rule targets bases only, bases
 * and overrides, or the global scope. A rule pairs a condition on a settings dictionary with an
 * action that adds, rewrites or removes keys. Old keys that later rules still read are removed
 * only by rules registered after those rules.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using LandeZa.OpticsPro.DopCompatibility.Common;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.DopCompatibility.V7.CorrectionSettings
{
    /// <summary>
    /// Shared creation policy makes the composition container hand out one instance, so the static
    /// versions below are the same for every caller.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared), ExportModuleType]
	public class V7CorrectionSettingsUpgrader : ICorrectionSettingsUpgrader
    {
		private static readonly Version SourceVersion = new Version(1,0);
		private static readonly Version TargetVersion = new Version(8,0);

		public Version FromVersion
	    {
		    get { return V7CorrectionSettingsUpgrader.SourceVersion;}
	    }

	    public Version ToVersion
	    {
			get { return V7CorrectionSettingsUpgrader.TargetVersion; }
	    }

	    public void Upgrade(IOverridableCorrectionSettings settings, SettingsType type, ImageType imageType)
	    {
		    // A fresh Upgrader per call keeps rules from one settings object from leaking into the
		    // next.
		    var upgrader = new Upgrader();

			// The Setup calls only register rules; nothing changes in settings until ApplyUpgrades
			// runs below.
			this.SetupColorIntentAuto(upgrader);
			this.SetupLighting(upgrader, settings);
			this.SetupDeadPixels(upgrader);
			this.SetupGrain(upgrader);
			this.SetupSelectiveTonalControl(upgrader, type);
			this.SetupColorMoire(upgrader,settings);
			this.SetupColorMode(upgrader, settings, type);

		    upgrader.ApplyUpgrades(settings);
	    }

	    internal void SetupColorMoire(Upgrader upgrader, IOverridableCorrectionSettings settings)
	    {
			// Combines the two old flags into one; for example NoiseActive true and
			// NoiseRemoveMoire false gives NoiseRemoveMoireActive false.
			upgrader.RegisterBasesOnly((d) => d.ContainsKey("NoiseActive") && d.ContainsKey("NoiseRemoveMoire"), (d) => { d["NoiseRemoveMoireActive"] = d.IsTrue("NoiseActive") && d.IsTrue("NoiseRemoveMoire"); });
			// Unlike the base rule, this condition checks settings.Overrides rather than d, so it
			// fires when either flag was overridden.
			upgrader.RegisterGlobal((d) => settings.Overrides.ContainsKey("NoiseActive") || settings.Overrides.ContainsKey("NoiseRemoveMoire"), (d) => { d["NoiseRemoveMoireActive"] = d.IsTrue("NoiseActive") && d.IsTrue("NoiseRemoveMoire"); });
			upgrader.RegisterBasesOnly((d) => d.ContainsKey("NoiseActive") && d.ContainsKey("NoiseRemoveMoire"), (d) => { d["NoiseRemoveMoireAuto"] = true; d["NoiseRemoveMoireIntensity"] = 0.0f; });
			// Only NoiseRemoveMoire is dropped; NoiseActive stays, since other features may still
			// use it.
			upgrader.RegisterBasesAndOverrides(null, (d) => d.Remove("NoiseRemoveMoire"));
	    }

	    internal void SetupGrain(Upgrader upgrader)
	    {
		    // Renames the old Manual film format to Custom wherever it appears, bases and
		    // overrides alike.
		    upgrader.RegisterBasesAndOverrides((d) => d.IsEqual("GrainFilmFormat", "Manual"), (d) => d["GrainFilmFormat"] = "Custom");
	    }

	    internal void SetupDeadPixels(Upgrader upgrader)
	    {
			// Convert.ToBoolean accepts a boxed bool or a string such as "True", so the old flag's
			// value carries over as the auto setting.
			upgrader.RegisterBasesOnly((d) => d.ContainsKey("NoiseDeadPixelActive"), (d) => { d["NoiseDeadPixelAuto"] = Convert.ToBoolean(d["NoiseDeadPixelActive"]); d["NoiseDeadPixelIntensity"] = 0.0f; });
			upgrader.RegisterGlobal((d) => d.ContainsKey("NoiseDeadPixelActive"), (d) => { d["NoiseDeadPixelAuto"] = Convert.ToBoolean(d["NoiseDeadPixelActive"]); d["NoiseDeadPixelIntensity"] = 0.0f; });
			// Registered after both copy rules, so the old flag can still be read when they run.
			upgrader.RegisterBasesAndOverrides(null, (d) => d.Remove("NoiseDeadPixelActive"));
	    }

	    internal void SetupLighting(Upgrader upgrader, IOverridableCorrectionSettings settings)
	    {
		    // Conditions read this whole-settings view instead of d, so every base gets the same
		    // mode decision.
		    var allSettings = settings as IDictionary<string, object>;
			upgrader.RegisterBasesOnly((d) => allSettings.ContainsKey("LightingActive") && allSettings.IsTrue("LightingActive"), (d) => d["LightingMode"] = "Legacy");
			upgrader.RegisterBasesOnly((d) => allSettings.ContainsKey("LightingActive") && allSettings.IsFalse("LightingActive"), (d) => d["LightingMode"] = "Slight");
			// Any stored LightingActive, true or false, gets the new intensity of 50.
			upgrader.RegisterBasesOnly((d) => allSettings.ContainsKey("LightingActive"), (d) => d["LightingV2Intensity"] = 50);
	    }

	    internal void SetupColorIntentAuto(Upgrader upgrader)
	    {
			upgrader.RegisterBasesOnly((d) => d.ContainsKey("ColorRenderingActive"), (d) => d["ColorIntentAutoActive"] = false);
		    upgrader.RegisterGlobal((d) => d.ContainsKey("ColorRenderingActive"), (d) => d["ColorIntentAutoActive"] = false);
		    // Keeps an existing ColorRenderingIntent and adds 0 only where none is stored.
		    upgrader.RegisterBasesOnly((d) => d.ContainsKey("ColorRenderingActive") && !d.ContainsKey("ColorRenderingIntent"), (d) => d["ColorRenderingIntent"] = 0);
	    }

	    internal void SetupSelectiveTonalControl(Upgrader upgrader, SettingsType type)
	    {
		    // Selective tonal control is switched off and its gains zeroed only for Standard
		    // settings.
		    if (type == SettingsType.Standard)
		    {
				upgrader.RegisterBasesOnly(null, d => { d["SelectiveTonalControlActive"] = false; d["LightingV2HiLightsGain"]= 0.0f; d["LightingV2BrightnessAmount"]= 0.0f; d["LightingV2LoLightsGain"]= 0.0f; d["LightingV2BlackPoint"]= 0.0f; });
		    }
	    }

	    internal void SetupColorMode(Upgrader upgrader, IOverridableCorrectionSettings settings, SettingsType type)
	    {
		    // Every step in this method runs before the removals at its end, so rules that read
		    // ColorModeActive or VibrancyActive must stay registered above them.
		    upgrader.RegisterBasesAndOverrides((d) => d.ContainsKey("ColorModeActive"), (d) => d["ContrastControlGroupActive"] = d["ColorModeActive"]);
		    upgrader.RegisterBasesOnly((d) => d.IsFalse("ColorModeActive"), (d) => d["ColorModeSaturation"] = 0.0f);
		    // The global rule writes through settings itself rather than through d.
		    upgrader.RegisterGlobal((d) => d.IsFalse("ColorModeActive"), (d) => settings["ColorModeSaturation"] = 0.0f);
			upgrader.RegisterBasesOnly((d) => d.IsFalse("VibrancyActive"), (d) => d["VibrancyIntensity"] = 0.0f);
			upgrader.RegisterGlobal((d) => d.IsFalse("VibrancyActive"), (d) => settings["VibrancyIntensity"] = 0.0f);
			// Either flag being true turns accentuation on; ColorModeActive false with
			// VibrancyActive true gives true.
			upgrader.RegisterBasesOnly((d) => d.ContainsKey("ColorModeActive") || d.ContainsKey("VibrancyActive"), (d) => d["ColorAccentuationActive"] = d.IsTrue("ColorModeActive") || d.IsTrue("VibrancyActive"));
		    // Fills in a missing intensity when either feature is on, so both values exist
		    // alongside the inactive case above, which sets 0.0f.
		    upgrader.RegisterBasesOnly((d) => (d.IsTrue("ColorModeActive") || d.IsTrue("VibrancyActive")) && !d.ContainsKey("VibrancyIntensity"), (d) => d["VibrancyIntensity"] = 0);
		    upgrader.RegisterBasesOnly((d) => (d.IsTrue("ColorModeActive") || d.IsTrue("VibrancyActive")) && !d.ContainsKey("ColorModeSaturation"), (d) => d["ColorModeSaturation"] = 0);
		    if (type == SettingsType.Standard)
		    {
				upgrader.RegisterBasesOnly(null, (d) => d["LightingV2LocalContrastAmount"] = 0.0f);
				upgrader.RegisterGlobal((d) => d.ContainsKey("ColorModeActive") || d.ContainsKey("VibrancyActive"), (d) => d["ColorAccentuationActive"] = d.IsTrue("ColorModeActive") || d.IsTrue("VibrancyActive"));
		    }

		    // Both helpers test ColorModeActive, so they must be registered before its removal.
		    this.UpgradeColorModeStyle(upgrader, settings);
			this.UpgradeColorModeFilter(upgrader, settings);
			upgrader.RegisterBasesAndOverrides(null, (d) => d.Remove("VibrancyActive"));
		    upgrader.RegisterBasesAndOverrides(null, (d) => d.Remove("ColorModeActive"));
	    }

	    private void UpgradeColorModeStyle(Upgrader upgrader, IOverridableCorrectionSettings settings)
	    {
			// Default off; the next rule turns toning on only for a style other than Original.
			upgrader.RegisterBasesOnly((d) => d.ContainsKey("ColorModeActive"), (d) => { d["ToningActive"] = false; });
			upgrader.RegisterBasesOnly((d) => d.ContainsKey("ColorModeStyle") && !d.IsEqual("ColorModeStyle", "Original") && d.ContainsKey("ColorModeActive"), (d) => { d["ToningActive"] = d.IsTrue("ColorModeActive"); });
			upgrader.RegisterGlobal((d) => d.ContainsKey("ColorModeStyle") && !d.IsEqual("ColorModeStyle", "Original") && d.ContainsKey("ColorModeActive"), (d) => { d["ToningActive"] = d.IsTrue("ColorModeActive"); });

			// Original has no counterpart, so it becomes BlackAndWhite at full intensity with
			// toning off; rule 113 skips it because its condition excludes Original.
			upgrader.RegisterBasesOnly((d) => d.IsEqual("ColorModeStyle", "Original"), (d) => { d["ToningActive"] = false; d["ColorModeStyle"] = "BlackAndWhite"; d["ColorModeStyleIntensity"] = 100.0f; });
			upgrader.RegisterGlobal((d) => d.IsEqual("ColorModeStyle", "Original"), (d) => { d["ToningActive"] = false; d["ColorModeStyle"] = "BlackAndWhite"; d["ColorModeStyleIntensity"] = 100.0f; });

	    }

	    private void UpgradeColorModeFilter(Upgrader upgrader, IOverridableCorrectionSettings settings)
	    {
			// Same pattern as the style upgrade: default off, then follow ColorModeActive for any
			// non-Original filter.
			upgrader.RegisterBasesOnly((d) => d.ContainsKey("ColorModeActive"), (d) => { d["ColorFilterActive"] = false; });
			upgrader.RegisterBasesOnly((d) => d.ContainsKey("ColorModeFilter") && !d.IsEqual("ColorModeFilter", "Original") && d.ContainsKey("ColorModeActive"), (d) => { d["ColorFilterActive"] = d.IsTrue("ColorModeActive"); });
			upgrader.RegisterGlobal((d) => d.ContainsKey("ColorModeFilter") && !d.IsEqual("ColorModeFilter", "Original") && d.ContainsKey("ColorModeActive"), (d) => { d["ColorFilterActive"] = d.IsTrue("ColorModeActive"); });

			// An Original filter is replaced by CoolTone at intensity 100 with the filter switched
			// off.
			upgrader.RegisterBasesOnly((d) => d.IsEqual("ColorModeFilter", "Original"), (d) => { d["ColorFilterActive"] = false; d["ColorModeFilter"] = "CoolTone"; d["ColorModeFilterIntensity"] = 100.0f; });
			upgrader.RegisterGlobal((d) => d.IsEqual("ColorModeFilter", "Original"), (d) => { d["ColorFilterActive"] = false; d["ColorModeFilter"] = "CoolTone"; d["ColorModeFilterIntensity"] = 100.0f; });
	    }
    }
}
