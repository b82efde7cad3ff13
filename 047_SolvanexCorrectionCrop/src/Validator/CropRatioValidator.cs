using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Helpers;

namespace Solvanex.Correction.Crop.Validator
{
	/// <summary>
	/// Validates the crop ratio value.
	/// </summary>
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class CropRatioValidator : ICorrectionSettingsValidator
	{

		/// <summary>
		/// Gets the compatibility of the validator mode.
		/// </summary>
		public ValidatorCompatibility Compatibility
		{
			get { return ValidatorCompatibility.WhenLoadingItem | (ValidatorCompatibility.WhenPreviewProcessingItem | ValidatorCompatibility.WhenBatchProcessingItem); }
		}

		#region ICorrectionSettingsValidator members

		/// <summary>
		/// Validates all settings helpers contained in a CorrectionsParameters.
		/// </summary>
		/// <param name="correctionsParameters">The corrections parameters from which a settings validator must be retrieved to validate its settings helpers.</param>
		/// <param name="data">Generic object to pass data to the validator</param>
		public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
		{
			// Only an IDopItem carries the image metadata this check needs; any other data leaves
			// the settings untouched.
			var dopItem = data as IDopItem;
			if(dopItem != null)
			{
				// Find the crop area.
				ICorrectionParameter cropRatio = correctionsParameters.GetCorrectionParameter<ICropCorrection>(c => c.CropRatio);
				ICorrectionParameter cropAuto = correctionsParameters.GetCorrectionParameter<ICropCorrection>(c => c.CropAuto);
				// The ratio is only corrected when auto crop is on; with a custom crop area the
				// stored ratio is left as is.
				if(cropRatio.HasValue && cropAuto.HasValue && (bool)cropAuto.GetValue())
				{
					float ratio = (float)cropRatio.GetValue();
					if(ratio.Equals(0.0f))
					{
						// A zero ratio means no ratio was set, so the image's own aspect is used
						// instead, e.g. 6000x4000 gives 1.5.
						IDopMetadataHolder holder = dopItem.Source as IDopMetadataHolder;
						if(holder != null && holder.Metadata.Width != null && holder.Metadata.Height != null &&  holder.Metadata.Height != 0)
						{
							// The cast to float keeps the division fractional; a long division
							// would turn 4000/6000 into 0.
							cropRatio.SetValue(holder.Metadata.Width/ (float)(long)holder.Metadata.Height, true);
							return;
						}
					}
					else if(IsItemRotated(dopItem) && ratio > 1)
					{	// METPRD-225, reverse the cropping ratio if the image is rotated.
						cropRatio.SetValue(1/ratio, true);
					}
				}
			}
		}

		/// <summary>
		/// Gets a value indicating if the item is rotated.
		/// </summary>
		/// <param name="dopItem"></param>
		/// <returns></returns>
		private static bool IsItemRotated(IDopItem dopItem)
		{
			if (dopItem != null && dopItem.Source != null && dopItem.HasMetadata && ((IDopMetadataHolder)dopItem.Source).Metadata.Width.HasValue && ((IDopMetadataHolder)dopItem.Source).Metadata.Height.HasValue)
			{
				long width = ((IDopMetadataHolder)dopItem.Source).Metadata.Width.Value;
				long height = ((IDopMetadataHolder)dopItem.Source).Metadata.Height.Value;
				// An image counts as rotated when it is taller than wide; a square image is not
				// rotated.
				return (float)width / height < 1;
			}
			return false;
		}

		#endregion
	}
}
