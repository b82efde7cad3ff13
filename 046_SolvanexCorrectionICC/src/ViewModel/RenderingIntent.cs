/*
 * Rendering intents for the user interface, with the same values 0 to 3 as the settings enum and
 * localized display text through LocalizedEnumConverter.
 */
using System.ComponentModel;
using PelveNex.LocalizationHelpers;

namespace Solvanex.Correction.ICC.ViewModel {
	[Localizable(true)]
	[TypeConverter(typeof(LocalizedEnumConverter))]
	public enum RenderingIntent {
		[LocalizableEnum("Perceptual")]
		Perceptual = 0,
		[LocalizableEnum("Saturation")]
		Saturation = 1,
		[LocalizableEnum("Relative colorimetric")]
		RelativeColorimetric = 2,
		[LocalizableEnum("Absolute colorimetric")]
		AbsoluteColorimetric = 3
	}
}
