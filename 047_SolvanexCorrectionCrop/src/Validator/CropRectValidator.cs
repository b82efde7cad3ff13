using System.ComponentModel.Composition;
using System.Drawing;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using Solvanex.Correction.Crop.PreviewTools;

namespace Solvanex.Correction.Crop.Validator
{
	/// <summary>
	/// Validates the crop rectangle.
	/// </summary>
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class CropRectValidator : ICorrectionSettingsValidator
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
			var dopItem = data as IDopItem;
			if(dopItem != null)
			{
				// Find the crop area.
				ICorrectionParameter cropRectangle = correctionsParameters.GetCorrectionParameter<ICropCorrection>(c => c.CropRectangle);
				ICorrectionParameter cropAuto = correctionsParameters.GetCorrectionParameter<ICropCorrection>(c => c.CropAuto);
				ICorrectionParameter isCropActive = correctionsParameters.GetCorrectionParameter<ICropCorrection>(c => c.Active);



				// Reset crop rectangle only if crop is active and not auto (custom crop area)
				if (isCropActive.HasValue && cropAuto.HasValue && ((bool) isCropActive.GetValue() && !(bool) cropAuto.GetValue() && cropRectangle.HasValue &&
					dopItem.Source != null && dopItem.HasMetadata && ((IDopMetadataHolder)dopItem.Source).Metadata.Width != null && ((IDopMetadataHolder)dopItem.Source).Metadata.Height != null))
				{
					var width = (double)((IDopMetadataHolder)dopItem.Source).Metadata.Width.Value;
					var height = (double)((IDopMetadataHolder)dopItem.Source).Metadata.Height.Value;

					// The stored rectangle is in normalised image units, which CropHelper checks
					// against the image size in pixels.
					var rect = (RectangleF)cropRectangle.GetValue();

					if (CropHelper.IsTooSmall(new System.Windows.Rect(rect.X, rect.Y, rect.Width, rect.Height), width, height))
					{
						// The rectangle itself is kept and only the crop is turned off, so the
						// user's area is not lost.
						isCropActive.SetValue(false, true);
					}
				}
			}
		}
		#endregion
	}
}
