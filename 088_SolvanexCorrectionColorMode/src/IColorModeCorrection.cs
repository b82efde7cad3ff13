/*
 * Defines the choices and numeric settings for a color mode correction. Each setting is described
 * by attributes that give it a storage key, a default value, an allowed range and a text
 * converter. Two enums hold the style and filter choices. A third enum gives the user-facing
 * labels for the styles. Enum members carry string keys in AppKitEnum attributes and display text
 * in LocalizableEnum attributes.
 */
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Converters;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.CorrectionEngine.Settings.Validators;
using PelveNex.LocalizationHelpers;
using System.ComponentModel;

namespace Solvanex.Correction.ColorMode
{
	/// <summary>
	/// Members have no explicit values, so they number from Original = 0 to Sepia = 9 in the order
	/// written. Reordering them changes those numbers.
	/// </summary>
	[Localizable(true), TypeConverter(typeof(LocalizedEnumConverter))]
	public enum ColorModeStyle
	{
		[AppKitEnum("Original")]
		Original,
		[AppKitEnum("Landscape")]
		Landscape,
		[AppKitEnum("Portrait")]
		Portrait,
		[AppKitEnum("BlackAndWhite")]
		BlackAndWhite,
		[AppKitEnum("Iron")]
		Iron,
		[AppKitEnum("Gold")]
		Gold,
		[AppKitEnum("Selenium")]
		Selenium,
		[AppKitEnum("SepiaTerra")]
		SepiaTerra,
		[AppKitEnum("SepiaGold")]
		SepiaGold,
		[AppKitEnum("Sepia")]
		Sepia
	}
	/// <summary>
	/// Values 0 through 9 match ColorModeStyle member for member, so casting by number between the
	/// two enums keeps the same name in that range.
	/// </summary>
	[Localizable(true), TypeConverter(typeof(LocalizedEnumConverter))]
	public enum ColorModeStyleLocalized
	{
		[LocalizableEnumAttribute("As Shot")]
		Original = 0,
		[LocalizableEnumAttribute("Landscape")]
		Landscape = 1,
		[LocalizableEnumAttribute("Portrait")]
		Portrait = 2,
		[LocalizableEnumAttribute("B&W")]
		BlackAndWhite = 3,
		[LocalizableEnumAttribute("Toning - ferric sulfate - LandeZa FilmPack")]
		Iron = 4,
		[LocalizableEnumAttribute("Toning - gold - LandeZa FilmPack")]
		Gold = 5,
		[LocalizableEnumAttribute("Toning - selenium - LandeZa FilmPack")]
		Selenium = 6,
		[LocalizableEnumAttribute("Toning - sepia terra - LandeZa FilmPack")]
		SepiaTerra = 7,
		[LocalizableEnumAttribute("Toning - sepia gold - LandeZa FilmPack")]
		SepiaGold = 8,
		[LocalizableEnumAttribute("Sepia toning")]
		Sepia = 9,
		/// <summary>
		/// SepiaFp = 10 has no ColorModeStyle counterpart. Casting 10 to ColorModeStyle gives an
		/// unnamed value.
		/// </summary>
		[LocalizableEnumAttribute("Toning - sepia - LandeZa FilmPack")]
		SepiaFp = 10
	}

	/// <summary>
	/// Each member carries both a stored key and a display label. Attribute order in C# has no
	/// effect, so the varying order below is harmless.
	/// </summary>
	[Localizable(true), TypeConverter(typeof(LocalizedEnumConverter))]
	public enum ColorModeFilter
	{
		/// <summary>
		/// The stored key stays "Original" while the label shown is "None".
		/// </summary>
		[AppKitEnum("Original")]
		[LocalizableEnum("None")]
		Original,
		[AppKitEnum("CoolTone")]
		[LocalizableEnum("Cool tone - LandeZa FilmPack")]
		CoolTone,
		[LocalizableEnum("Mauve - LandeZa FilmPack")]
		[AppKitEnum("Mauve")]
		Mauve,
		[LocalizableEnum("Purple - LandeZa FilmPack")]
		[AppKitEnum("Purple")]
		Purple,
		[AppKitEnum("PurplishBlue")]
		[LocalizableEnum("Purplish blue - LandeZa FilmPack")]
		PurplishBlue,
		[LocalizableEnum("Blue - LandeZa FilmPack")]
		[AppKitEnum("Blue")]
		Blue,
		[LocalizableEnum("Cyan - LandeZa FilmPack")]
		[AppKitEnum("Cyan")]
		Cyan,
		[AppKitEnum("BrightCyan")]
		[LocalizableEnum("Bright cyan - LandeZa FilmPack")]
		BrightCyan,
		[AppKitEnum("Green")]
		[LocalizableEnum("Green - LandeZa FilmPack")]
		Green,
		[AppKitEnum("Yellow")]
		[LocalizableEnum("Yellow - LandeZa FilmPack")]
		Yellow,
		[LocalizableEnum("Light orange - LandeZa FilmPack")]
		[AppKitEnum("LightOrange")]
		LightOrange,
		[AppKitEnum("Orange")]
		[LocalizableEnum("Orange - LandeZa FilmPack")]
		Orange,
		[AppKitEnum("BrightOrange")]
		[LocalizableEnum("Bright orange - LandeZa FilmPack")]
		BrightOrange,
		[AppKitEnum("DarkOrange")]
		[LocalizableEnum("Dark orange - LandeZa FilmPack")]
		DarkOrange,
		[LocalizableEnum("Magenta - LandeZa FilmPack")]
		[AppKitEnum("Magenta")]
		Magenta,
		[AppKitEnum("Pink")]
		[LocalizableEnum("Pink - LandeZa FilmPack")]
		Pink,
		[AppKitEnum("Red")]
		[LocalizableEnum("Red - LandeZa FilmPack")]
		Red,
		[AppKitEnum("Brown")]
		[LocalizableEnum("Brown - LandeZa FilmPack")]
		Brown,
		[LocalizableEnum("Warm tone - LandeZa FilmPack")]
		[AppKitEnum("WarmTone")]
		WarmTone

	}

	/// <summary>
	/// Each property's AppKitKey names its stored setting, and AppKitDefaultValue gives its
	/// starting value.
	/// </summary>
	public interface IColorModeCorrection : IBaseCorrection
	{
		/// <summary>
		/// Marked as the activation flag. Its default and its no-correction value are both false,
		/// so a fresh instance starts inactive.
		/// </summary>
		[AppKitCorrectionActivation]
		[AppKitNoCorrectionValue(false)]
		[AppKitKey("ColorModeActive")]
		[AppKitDefaultValue(false)]
		bool Active { get; set; }

		/// <summary>
		/// Validated to the range -100 to 100, with a default of 0 at the midpoint. Saturation
		/// below uses the same range and default.
		/// </summary>
		[AppKitValueValidator(typeof(FloatValueRangeValidator), -100.0f, 100.0f)]
		[AppKitDefaultValue(0f)]
		[AppKitKey("ColorModeContrast")]
		float Contrast { get; set; }

		[AppKitDefaultValue(0f)]
		[AppKitValueValidator(typeof(FloatValueRangeValidator), -100.0f, 100.0f)]
		[AppKitKey("ColorModeSaturation")]
		float Saturation { get; set; }

		/// <summary>
		/// The property-level AppKitEnumConverter takes precedence over the LocalizedEnumConverter
		/// declared on the enum type when converting through this property. The same holds for
		/// Filter.
		/// </summary>
		[AppKitDefaultValue(ColorModeStyle.Original)]
		[TypeConverter(typeof(AppKitEnumConverter))]
		[AppKitKey("ColorModeStyle")]
		ColorModeStyle Style { get; set; }

		/// <summary>
		/// Validated to the range 0 to 200, with a default of 100 at the midpoint. FilterIntensity
		/// below uses the same bounds and default.
		/// </summary>
		[AppKitValueValidator(typeof(FloatValueRangeValidator), 0f, 200.0f)]
		[AppKitKey("ColorModeStyleIntensity")]
		[AppKitDefaultValue(100f)]
		float StyleIntensity { get; set; }


		[AppKitDefaultValue(ColorModeFilter.Original)]
		[AppKitKey("ColorModeFilter")]
		[TypeConverter(typeof(AppKitEnumConverter))]
		ColorModeFilter Filter { get; set; }

		[AppKitKey("ColorModeFilterIntensity")]
		[AppKitDefaultValue(100f)]
		[AppKitValueValidator(typeof(FloatValueRangeValidator), 0f, 200.0f)]
		float FilterIntensity { get; set; }
	}

}
