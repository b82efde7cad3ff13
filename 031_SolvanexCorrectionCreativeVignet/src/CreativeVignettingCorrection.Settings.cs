using System.ComponentModel;
using System.Windows;
using Solvanex.Correction.Common.Analytics;
using Solvanex.Correction.Common.DefaultValues;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.CorrectionEngine.Settings.Validators;

namespace Solvanex.Correction.CreativeVignetting
{
	/// <summary>
	/// Creative vignetting correction settings
	/// </summary>
	public interface ICreativeVignettingCorrection : IBaseCorrection
	{
		/// <summary>
		/// Gets or sets a value indicating whether this correction is active.
		/// If so, correction would be applied during pipeline processing.
		/// </summary>
		/// <value>
		///   <c>true</c> if active; otherwise, <c>false</c>.
		/// </value>
		[AppKitKey("ArtisticVignettingActive")]
		[AppKitDefaultValue(false)]
		[AppKitNoCorrectionValue(false)]
		[AppKitCorrectionActivation]
		[AnalyticsCorrectionActivation]
		new bool Active
		{
			// The default and the no-correction value are both false, so a new or reset image has
			// the correction turned off.
			get;
			set;
		}

		/// <summary>
		/// Corner attenuation value.
		/// </summary>
		[AppKitKey("ArtisticVignettingCornerAttenuation")]
		[AppKitDefaultValue(0f)]
		[AppKitValueValidator(typeof(FloatValueRangeValidator), -100f, 100f)]
		float CornerAttenuation
		{
			// This is the only attenuation that may be negative, within -100 to 100. The default
			// of 0 leaves the corners unchanged.
			get;
			set;
		}

		/// <summary>
		/// Mid field attenuation value.
		/// </summary>
		[AppKitKey("ArtisticVignettingMidFieldAttenuation")]
		[AppKitDefaultValue(50f)]
		[AppKitValueValidator(typeof(FloatValueRangeValidator), 0f, 100f)]
		float MidFieldAttenuation
		{
			// The valid range is 0 to 100 and the default is 50, the middle of the range.
			get;
			set;
		}

		/// <summary>
		/// Roundness value.
		/// </summary>
		[AppKitKey("ArtisticVignettingRoundness")]
		[AppKitDefaultValue(50f)]
		[AppKitValueValidator(typeof(FloatValueRangeValidator), 0f, 100f)]
		float Roundness
		{
			get;
			set;
		}

		/// <summary>
		/// Transition value.
		/// </summary>
		[AppKitKey("ArtisticVignettingTransition")]
		[AppKitDefaultValue(0f)]
		[AppKitValueValidator(typeof(FloatValueRangeValidator), 0f, 100f)]
		float Transition
		{
			// The valid range is 0 to 100 and the default is 0, the low end of the range.
			get;
			set;
		}

		/// <summary>
		/// Center position value.
		/// </summary>
		[AppKitKey("ArtisticVignettingCenterPoint")]
		[TypeConverter(typeof(PelveNex.CorrectionEngine.Settings.Converters.PointConverter))]
		[PointDefaultValue(0.5, 0.5)]
		Point Center
		{
			// The default is 0.5, 0.5. The values are relative coordinates, so this places the
			// centre in the middle of the image at any size. The point is stored through the
			// engine's PointConverter.
			get;
			set;
		}
	}
}
