/*
 * Reads version 6 presets from a file path or a stream and turns them into DopPreset objects. Both
 * entry points pass their input to one static PresetConverter, which produces a string-keyed
 * dictionary. CreatePresetFromDictionary then builds the preset from that dictionary. Any
 * exception thrown while loading or building is logged, and the reader returns null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;

using DopCorrectionEngine.Settings.IO.Log;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Presets;

using PelveNex.CorrectionEngine.DictionaryIO.PresetConverter;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;

namespace DopCorrectionEngine.Settings.IO.Presets.Readers
{
	/// <summary>
	/// As a shared part, one instance serves every import from the container.
	/// </summary>
	[PartCreationPolicy(CreationPolicy.Shared)]
	internal class PresetV6Reader : IPresetReader, ISharedModule, IModuleBase, IExtension
	{
		#region fields

		/// <summary>
		/// This converter is static, so every instance and every call uses the same one.
		/// </summary>
		private static readonly PresetConverter presetConverter = new PresetConverter();

		#endregion fields

		#region IPresetReader members

		public string SupportedExtension
		{
			get { return ".landeza"; }
		}

		public IPreset ReadFromFilePath(string filePath)
		{
			// The extension check ignores case, so "a.LANDEZA" passes, while a path with no
			// extension or a different one returns null before any file access.
			if (string.IsNullOrEmpty(filePath) || string.Compare(Path.GetExtension(filePath), SupportedExtension, true) != 0)
			{
				return null;
			}

			try
			{
				return CreatePresetFromDictionary(presetConverter.Loadv6Preset(filePath));
			}
			catch (Exception loadException)
			{
				// Load failures are logged only at Debug level and become null, the same
				// result as a path that was rejected.
				PelveNex.Logger.Extension.Log.Helper.Preset().Debug(loadException, "Could not convert preset from V6 to V7");
				return null;
			}
		}

		/// <summary>
		/// Unlike the path overload, this overload checks no extension.
		/// </summary>
		public IPreset ReadFromStream(StreamReader stream)
		{
			try
			{
				return CreatePresetFromDictionary(presetConverter.Loadv6Preset(stream));
			}
			catch (Exception loadException)
			{
				PelveNex.Logger.Extension.Log.Helper.Preset().Debug(loadException, "Could not convert preset from V6 to V7");
				return null;
			}
		}

		#endregion IPresetReader members

		#region privates methods

		internal static DopPreset CreatePresetFromDictionary(Dictionary<string, object> parameters)
		{
			DopPreset preset;

			// A null dictionary still gives a preset, built from default correction settings.
			if (parameters == null)
			{
				preset = new DopPreset(new LandeZa.OpticsPro.CorrectionEngine.Settings.CorrectionSettings(), "6.0");
			}
			else
			{
				// Sidecar-only keys are filtered out before the copy, so they never reach the
				// preset's settings.
				parameters = presetConverter.FilterSidecarKeys(parameters);

				Dictionary<string, object>.Enumerator iterator = parameters.GetEnumerator();
				PelveNex.CorrectionEngine.Collection.Dictionary settingsDictionary = new PelveNex.CorrectionEngine.Collection.Dictionary();
				while (iterator.MoveNext())
				{
					settingsDictionary.Add(iterator.Current.Key, iterator.Current.Value);
				}

				// The preset is tagged "6.0", but its settings object gets Version "1.0" on the
				// next line.
				preset = new DopPreset(new LandeZa.OpticsPro.CorrectionEngine.Settings.CorrectionSettings(settingsDictionary, null)
				{
					AppliedPresetDisplayName = "DOP v6 settings",
				},
																																							  "6.0");
				((LandeZa.OpticsPro.CorrectionEngine.Settings.CorrectionSettings)preset.CorrectionSettings).Version = "1.0";
			}

			return preset;
		}

		#endregion privates methods
	}
}
