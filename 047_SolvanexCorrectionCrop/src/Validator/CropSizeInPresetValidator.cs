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
	/// Validate the crop size of the crop settings when a preset is applied
	/// </summary>
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class CropSizeInPresetValidator : ICorrectionSettingsValidator
	{

		/// <summary>
		/// Gets the compatibility of the validator mode.
		/// </summary>
		public ValidatorCompatibility Compatibility
		{
			get { return ValidatorCompatibility.WhenApplyingPreset; }
		}

		/// <summary>
		/// Reset crop area to preview size (full size) if crop is not auto and resulting area is too small based on normal Crop ratio limits. (METPRD-470)
		/// </summary>
		/// <param name="correctionsParameters">see <see cref="ICorrectionSettingsValidator"/> implemetation </param>
		/// <param name="data">see <see cref="ICorrectionSettingsValidator"/> implemetation </param>
		public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
		{
			var item = data as IDopItem;
			if (item == null || item.Source == null || !item.HasMetadata)
			{
				return;
			}

			// Missing dimensions become zero, which the size test below treats as unusable.
			long itemWidth = ((IDopMetadataHolder)item.Source).Metadata.Width ?? 0;
			long itemHeight = ((IDopMetadataHolder)item.Source).Metadata.Height ?? 0;

			ICorrectionParameter cropRectangle = correctionsParameters.GetCorrectionParameter<ICropCorrection>(c => c.CropRectangle);
			ICorrectionParameter cropAuto = correctionsParameters.GetCorrectionParameter<ICropCorrection>(c => c.CropAuto);
			// Unlike the rectangle validator, this one does not require the crop to be active,
			// because a preset may turn it on later.
			if (cropAuto.HasValue && !(bool)cropAuto.GetValue() && cropRectangle.HasValue && itemWidth != 0 && itemHeight != 0)
			{
				//Reset size
				var rect = (RectangleF)cropRectangle.GetValue();

				if (CropHelper.IsTooSmall(new System.Windows.Rect(rect.X, rect.Y, rect.Width, rect.Height), itemWidth, itemHeight))
				{
					// (0, 0, 1, 1) in normalised units covers the whole image, so the preset never
					// brings in a crop area that is too small.
					cropRectangle.SetValue(new RectangleF(0, 0, 1, 1), true);
				}
			}
		}
	}
}
