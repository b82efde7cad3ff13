/*
 * Reads, detects and deletes version 6 sidecars kept beside their images. ReadFromFileSource loads
 * the sidecar with a PresetConverter and copies it into a settings dictionary.
 * CorrectionSettingsUpgrader.UpdateParams then adjusts that dictionary for the image's metadata
 * and CAF state. Finally, SourceV6 builds a single-item source, which is wrapped in a SidecarV6
 * dated with the file's last UTC write time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;

using DopCorrectionEngine.Settings.IO.Log;
using DopCorrectionEngine.Settings.IO.Sidecars.Readers;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Sidecars;

using PelveNex.CorrectionEngine.Collection;
using PelveNex.CorrectionEngine.DictionaryIO.PresetConverter;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.DopCompatibility.V6.Sidecars
{
	[PartCreationPolicy(CreationPolicy.Shared)]
	internal class SidecarV6Reader : ISidecarReader, ISharedModule
	{
		#region fields

		private static readonly Version version = new Version(6, 0);

		#endregion fields

		#region ISidecarReader members

		public Version Version
		{
			get { return version; }
		}

		public string SupportedExtension
		{
			// GetSidecarFilePath repeats this suffix as a literal, so the two must change
			// together.
			get { return ".v6.landeza"; }
		}

		public ISidecar ReadFromFileSource(IDopFileSource fileSource)
		{
			PresetConverter presetConverter = new PresetConverter();

			// Stays null when the converter returns no dictionary, and that null is what gets
			// returned.
			SidecarV6 sidecar = null;

			string path = fileSource.FullPath;

			try
			{
				// The sidecar sits next to the image as the image path plus ".v6.landeza".
				if (!File.Exists(path + SupportedExtension))
				{
					return null;
				}

				FileInfo fInfo = new FileInfo(path + SupportedExtension);
				// This UTC time becomes the sidecar Date and the item's creation and modification
				// dates.
				DateTime sidecarDate = fInfo.LastWriteTimeUtc;

				Dictionary<string, object> parameters = presetConverter.Loadv6Sidecar(path + SupportedExtension);

				if (parameters != null)
				{
					Dictionary<string, object>.Enumerator iterator = parameters.GetEnumerator();

					Dictionary settingsDictionary = new Dictionary();

					while (iterator.MoveNext())
					{
						settingsDictionary.Add(iterator.Current.Key, iterator.Current.Value);
					}

					// UpdateParams edits settingsDictionary in place before SourceV6 reads it, so
					// the source sees the adjusted values.
					CorrectionSettingsUpgrader.UpdateParams(fileSource, settingsDictionary, fileSource.HasInstalledCaf);

					ISource source = SourceV6.BuildSourceFromParamDictionary(settingsDictionary, sidecarDate);

					sidecar = new SidecarV6
					{
						Date = sidecarDate,
						FileSource = source,
						Software = "LandeZa OpticsPro v6",
						Version = "6.0"
					};
				}

				return sidecar;
			}
			catch (Exception sidecarException)
			{
				// Every failure, including conversion and cast errors raised inside UpdateParams
				// or BuildSourceFromParamDictionary, is logged as a warning and produces null.
				PelveNex.Logger.Extension.Log.Helper.Sidecar().Warn(sidecarException, "Could not convert sidecar from V6 to V7");
				return null;
			}
		}

		public bool SidecarExists(string filePath)
		{
			return File.Exists(GetSidecarFilePath(filePath));
		}

		public void DeleteSideCar(string sourcePath)
		{
			string sidecarPath = GetSidecarFilePath(sourcePath);
			try
			{
				// File.Delete does not throw when the file is simply absent.
				File.Delete(sidecarPath);
			}
			catch (Exception ex)
			{
				// Delete failures are only logged, so callers cannot tell whether the file is
				// gone.
				PelveNex.Logger.Extension.Log.Helper.Sidecar().Warn(ex, "Could not delete sidecar {0}", sidecarPath);
			}
		}

		#endregion ISidecarReader members

		#region privates methods

		private static string GetSidecarFilePath(string imagepath)
		{
			return imagepath + ".v6.landeza";
		}

		#endregion privates methods
	}
}
