/*
 * Upgrades correction settings from version 10.5 to 11.0 in four steps: adding red-eye defaults,
 * adding lighting region-priority keys, converting the local contrast amount and setting
 * MicroContrastAuto, and replacing empty keystoning modes with "None". Each step checks keys on
 * the settings object itself as well as on its Base and Overrides dictionaries. New keys go into
 * Base. The contrast conversion is delegated to an injected conversions helper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using PelveNex.CorrectionEngine.Correction;
using PelveNex.CorrectionEngine.Interfaces.Correction;
using PelveNex.Extensibility.Attributes;
using PelveNex.Logger;
using PelveNex.Logger.Aspects;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.DopCompatibility.V11.CorrectionSettings
{
	[ExportModuleType]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class CorrectionSettingsUpgrader110 : ICorrectionSettingsUpgrader
	{
		private static readonly Version SourceVersion = new Version(10, 5);
		private static readonly Version TargetVersion = new Version(11, 0);


		#region Constructors

		/// <summary>
		/// Composition calls this parameterless constructor, which passes the shared
		/// ParameterConversionsHelper.Instance to the internal overload; that overload lets another
		/// helper be supplied instead.
		/// </summary>
		[ImportingConstructor]
		public CorrectionSettingsUpgrader110()
			: this(ParameterConversionsHelper.Instance)
		{
		}

		internal CorrectionSettingsUpgrader110([NotNull] IParameterConversionsHelper conversionsHelper)
		{
			this.conversionsHelper = conversionsHelper;
		}

		#endregion Constructors

		#region ICorrectionSettingsUpgrader members

		public Version FromVersion { get { return SourceVersion; } }

		public Version ToVersion { get { return TargetVersion; } }

		/// <summary>
		/// A null settings argument throws ArgumentNullException before any step runs; imageType is
		/// accepted but not read.
		/// </summary>
		public void Upgrade(IOverridableCorrectionSettings settings, SettingsType type, ImageType imageType)
		{
			if (settings == null)
			{
				throw new ArgumentNullException("settings");
			}

			AddRedEyes(settings, type);
			AddLightingV3FaceDetectionKeys(settings, type);
			ConvertMicroContrast(settings);
			UpdatePerspectiveMode(settings, type);
		}

		#endregion ICorrectionSettingsUpgrader members

		#region Private members

		private readonly IParameterConversionsHelper conversionsHelper;

		/// <summary>
		/// Only Standard settings get the four red-eye keys: correction off, locate mode
		/// DetectedEyes and empty region and ellipse arrays. Other types are left as they are.
		/// </summary>
		private void AddRedEyes(IOverridableCorrectionSettings settings, SettingsType type)
		{
			if (type == SettingsType.Standard)
			{
				settings.Base.Add("RedEyeCorrectionActive", false);
				settings.Base.Add("RedEyeLocateMode", "DetectedEyes");
				settings.Base.Add("RedEyeRegions", new object[] { });
				settings.Base.Add("RedEyeEllipses", new object[] { });
			}
		}

		/// <summary>
		/// Settings of other types also get the region priority mode None and an empty priority
		/// region list when they already contain LightingActive.
		/// </summary>
		private void AddLightingV3FaceDetectionKeys(IOverridableCorrectionSettings settings, SettingsType type)
		{
			if (type == SettingsType.Standard || settings.ContainsKey("LightingActive"))
			{
				settings.Base.Add("LightingV3RegionPriorityMode", "None");
				settings.Base.Add("LightingPriorityRegions", new object[] { });
			}
		}

		/// <summary>
		/// Without LightingV2LocalContrastAmount the method returns early, so MicroContrastAuto is
		/// not touched either.
		/// </summary>
		private void ConvertMicroContrast(IOverridableCorrectionSettings settings)
		{
			if (!settings.ContainsKey("LightingV2LocalContrastAmount"))
			{
				return;
			}

			// The helper takes the whole settings as a dictionary; this cast throws
			// InvalidCastException if settings does not implement IDictionary<string, object>.
			IDictionary<string, object> inputDictionary = (IDictionary<string, object>)settings;
			IDictionary<string, object> outputDictionary;

			// The amount is replaced only if the helper reports success and its output still holds
			// the key; otherwise the old value stays.
			if (DoMicroContrastConversion(inputDictionary, out outputDictionary) && outputDictionary.ContainsKey("LightingV2LocalContrastAmount"))
			{
				ReplaceValue(settings, "LightingV2LocalContrastAmount", outputDictionary["LightingV2LocalContrastAmount"]);
			}

			// The casts to bool throw if either value is not a bool. For example, with no override
			// and a Base value of false, MicroContrastAuto is set to true.
			if (settings.Base.ContainsKey("ContrastControlGroupActive"))
			{
				// If the ContrastControlGroup is active with one of the two override, 
				// then MicroContrastAuto must be set to false, because of the contrast conversion,
				// otherwise MicroContrastAuto must be set to true.
				if ((settings.Overrides.ContainsKey("ContrastControlGroupActive") && (bool)settings.Overrides["ContrastControlGroupActive"]) ||
					(bool)settings.Base["ContrastControlGroupActive"])
				{
					settings.Base["MicroContrastAuto"] = false;
				}
				else
				{
					settings.Base["MicroContrastAuto"] = true;
				}
			}
		}

		/// <summary>
		/// Method containing logger exception encapsulation
		/// </summary>
		[LogTiming]
		private bool DoMicroContrastConversion(IDictionary<string, object> inputDictionary, out IDictionary<string, object> outputDictionary)
		{
			return conversionsHelper.TryConvertMicroContrastAfterUncouplingFromLightingV3(inputDictionary, out outputDictionary);
		}

		/// <summary>
		/// When an override exists, the override is written. Otherwise Base is written. Nothing is
		/// written if the key is absent.
		/// </summary>
		private void ReplaceValue(IOverridableCorrectionSettings settings, string key, object value)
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
		/// Base and Overrides are checked separately, and a null or empty mode in either becomes
		/// "None". A non-string value throws on the cast. type is not read.
		/// </summary>
		private void UpdatePerspectiveMode(IOverridableCorrectionSettings settings, SettingsType type)
		{
			object mode;
			if (settings.Base.TryGetValue("KeystoningMode", out mode) && String.IsNullOrEmpty((string)mode))
			{
				settings.Base["KeystoningMode"] = "None";
			}

			if (settings.Overrides.TryGetValue("KeystoningMode", out mode) && String.IsNullOrEmpty((string)mode))
			{
				settings.Overrides["KeystoningMode"] = "None";
			}
		}

		#endregion Private members
	}
}
