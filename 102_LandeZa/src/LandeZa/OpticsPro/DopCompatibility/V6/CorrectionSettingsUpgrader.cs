/*
 * Edits a version 6 settings dictionary in place so its values carry over to the current
 * correction settings. UpdateParams is the entry point. Depending on the source's metadata, it
 * copies converted noise values onto the standard noise keys. When no CAF is available, it
 * switches automatic vignetting and distortion off and substitutes manual values taken from
 * converted keys, where those exist. The vignetting and distortion edits go through parameter
 * objects that the shared ICorrectionSettingsService builds over the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DopCorrectionEngine.Settings.IO;

using Solvanex.Correction.Crop;
using Solvanex.Correction.Distortion;
using Solvanex.Correction.Vignetting;

using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.Interfaces;

using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;

using System.Drawing;

namespace LandeZa.OpticsPro.DopCompatibility.V6
{
	internal class CorrectionSettingsUpgrader
	{
		#region private methods

		/// <summary>
		/// Resolved once, when the class is first used, and then shared by every call.
		/// </summary>
		private static readonly ICorrectionSettingsService CorrectionSettingsService = Services.Helper.ServiceLocator().GetModule<ICorrectionSettingsService>();

		/// <summary>
		/// A null source skips only the noise step. The vignetting and distortion step depends
		/// solely on hasCaf.
		/// </summary>
		internal static void UpdateParams(IDopSingleSource source, Dictionary<string, object> dict, bool hasCaf)
		{
			// no CAF available for any body
			if ((source != null) && !((Interfaces.Metadata.IDopMetadataHolder)source).Metadata.IsRaw
				&& !(source.HasMatchingCafs && ((Interfaces.Metadata.IDopMetadataHolder)source).Metadata.IsBodyAllowed))
			{
				// In V6 NR params were inverted if no caf available.
				UpdateNoise(dict);
			}

			if (!hasCaf)
			{
				UpdateVignetting(dict);
				UpdateDistortion(dict);
			}
		}

		/// <summary>
		/// For each of the three noise settings, the converted value replaces the standard key and
		/// the matching Auto key is set to false. A missing or null converted key leaves both keys
		/// untouched.
		/// </summary>
		private static void UpdateNoise(Dictionary<string, object> dic)
		{
			object noiseLuminance;
			dic.TryGetValue("Converted_NoiseLuminanceDenoiseRGBNoCalib", out noiseLuminance);
			if (noiseLuminance != null)
			{
				dic["NoiseLuminance"] = noiseLuminance;
				dic["NoiseLuminanceAuto"] = false;
			}

			object noiseChrominance;
			dic.TryGetValue("Converted_NoiseChrominanceDenoiseRGBNoCalib", out noiseChrominance);
			if (noiseChrominance != null)
			{
				dic["NoiseChrominance"] = noiseChrominance;
				dic["NoiseChrominanceAuto"] = false;
			}

			object noiseSaturation;
			dic.TryGetValue("Converted_NoiseDesaturationRGBNoCalib", out noiseSaturation);
			if (noiseSaturation != null)
			{
				dic["NoiseSaturation"] = noiseSaturation;
				dic["NoiseSaturationAuto"] = false;
			}
		}

		private static void UpdateCrop(IDopSingleSource source, Dictionary<string, object> dic)
		{
			ICorrectionParameter crop = CorrectionSettingsService.GetParameters(dic).GetCorrectionParameter<ICropCorrection>(k => k.CropRectangle);

			if (crop.HasValue)
			{
				RectangleF cropVal = (RectangleF) crop.GetValue();
				RectangleF expectedRectangle = new RectangleF();

				ImageRotation rot = ImageRotation.None;

				if (source.Metadata.Rotation.HasValue)
				{
					rot = ExifHelper.GetRotationFromExif(source.Metadata.Rotation.Value);
				}
				else
				{
					// need a correct exif to swap the rectangle values
					// compare height and width to detect rotation
					if (source.Metadata.Height > source.Metadata.Width)
					{
						rot = ImageRotation.Clockwise90;
					}
				}

				switch (rot)
				{
					case ImageRotation.None:
					case ImageRotation.Clockwise180:
						break;

					case ImageRotation.Clockwise90:
					case ImageRotation.Clockwise270:
						expectedRectangle.Y = cropVal.Left;
						expectedRectangle.X = Math.Max(0, 1 - cropVal.Top - cropVal.Height);
						expectedRectangle.Width = cropVal.Height;
						expectedRectangle.Height = cropVal.Width;
						crop.SetValue(expectedRectangle, true);
						break;

					default:
						throw new ArgumentOutOfRangeException();
				}
			}
		}

		private static void UpdateVignetting(Dictionary<string, object> dic)
		{
			ICorrectionsParameters parameters = CorrectionSettingsService.GetParameters(dic);
			ICorrectionParameter vignetting = parameters.GetCorrectionParameter<IVignettingCorrection>(k => k.VignettingTypeAuto);

			// Nothing changes unless automatic vignetting is present and true. If
			// Converted_VignettingCorner is absent, only the auto flag is cleared and the type is
			// left as it was.
			if (vignetting.HasValue && (bool) vignetting.GetValue())
			{
				vignetting.SetValue(false, true);

				if (dic.ContainsKey("Converted_VignettingCorner"))
				{
					parameters.GetCorrectionParameter<IVignettingCorrection>(k => k.VignettingType).SetValue(VignettingType.Manual, true);
					// The unboxing cast requires the stored value to be a boxed float; any other
					// type throws InvalidCastException.
					parameters.GetCorrectionParameter<IVignettingCorrection>(k => k.VignettingIntensity).SetValue((float) dic["Converted_VignettingCorner"], true);
				}
			}
		}

		private static void UpdateDistortion(Dictionary<string, object> dic)
		{
			ICorrectionsParameters parameters = CorrectionSettingsService.GetParameters(dic);
			ICorrectionParameter distorsion = parameters.GetCorrectionParameter<IDistortionCorrection>(k => k.DistortionTypeAuto);

			if (distorsion.HasValue && (bool) distorsion.GetValue())
			{
				distorsion.SetValue(false, true);

				// All three conditions must hold, and the type must be a boxed uint. For example,
				// Converted_DistortionType 2u with strength 0.4f gives Barrel at intensity 0.4,
				// while type 1u only clears the auto flag.
				if (dic.ContainsKey("Converted_DistortionType") && ((uint) dic["Converted_DistortionType"] == 2) && dic.ContainsKey("Converted_DistortionManualStrengthBarrel"))
				{
					parameters.GetCorrectionParameter<IDistortionCorrection>(k => k.DistortionType).SetValue(DistortionType.Barrel, true);
					parameters.GetCorrectionParameter<IDistortionCorrection>(k => k.Intensity).SetValue((float) dic["Converted_DistortionManualStrengthBarrel"], true);
				}
			}
		}

		#endregion private methods
	}
}
