/*
 * Declares the settings contract for a color rendering correction. Attributes on each property map
 * it to a settings key and set its default, its value-range validation and its activation markers.
 * Active carries markers for both settings and analytics activation.
 */
using Solvanex.Correction.Common.Analytics;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Converters;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.CorrectionEngine.Settings.Validators;
using System.ComponentModel;

namespace Solvanex.Correction.ColorRendering
{
	public interface IColorRenderingCorrection : IBaseCorrection
	{
		[AppKitKey("ColorRenderingActive")]
		[AppKitDefaultValue(false)]
		[AppKitNoCorrectionValue(false)]
		[AppKitCorrectionActivation]
		[AnalyticsCorrectionActivation]
		bool Active { get; set; }

		/// <summary>
		/// Defaults to 100, the midpoint of the 0 to 200 bounds given to the range validator.
		/// </summary>
		[AppKitKey("ColorRenderingIntensity")]
		[AppKitDefaultValue(100)]
		[AppKitValueValidator(typeof(IntValueRangeValidator), 0, 200)]
		int Intensity { get; set; }

		[AppKitKey("ColorRenderingIntent")]
		[AppKitDefaultValue(0)]
		[AppKitValueValidator(typeof(IntValueRangeValidator), 0, 100)]
		int Intent { get; set; }

		/// <summary>
		/// Uses the same key as Intent but marked Protected, and declares no default value or
		/// validator of its own.
		/// </summary>
		[AppKitKey("ColorRenderingIntent", AppKitKeyType.Protected)]
		int IntentFeedback { get; set; }

		[AppKitKey("ColorIntentAutoActive")]
		[AppKitDefaultValue(true)]
		bool IntentAuto { get; set; }

		[AppKitKey("ColorRenderingType")]
		[TypeConverter(typeof(AppKitEnumConverter))]
		[AppKitDefaultValue(ColorRenderingType.Original)]
		ColorRenderingType ColorRenderingType { get; set; }

		[AppKitKey("ColorRenderingICCProfile")]
		[AppKitDefaultValue("")]
		string ICCProfile { get; set; }
	}
}
