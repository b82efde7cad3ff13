/*
 * Lists the 18 color filters the filter correction can apply, numbered 0 to 17. Each member
 * carries a display string for the palette and an AppKitEnum key. The key is what the color filter
 * restriction checks, both when the view model builds its filter list and when the validator
 * decides whether a stored filter may stay active.
 */
using System.ComponentModel;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.LocalizationHelpers;

namespace Solvanex.Correction.Filter
{
    /// <summary>
    /// The strings in LocalizableEnum are looked up through LocalizedEnumConverter for display.
    /// Each one has a matching Resources entry under Solvanex.Correction.Filter.ColorModeFilter.
    /// </summary>
    [Localizable(true)]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum ColorModeFilter
    {
        /// <summary>
        /// CoolTone, value 0, is the default Filter declared on IFilterCorrection, so renumbering
        /// or removing it changes what new settings start with.
        /// </summary>
        [LocalizableEnum("Cool tone - LandeZa FilmPack")]
        [AppKitEnum("CoolTone")]
        CoolTone = 0,
        [LocalizableEnum("Mauve - LandeZa FilmPack")]
        [AppKitEnum("Mauve")]
        Mauve = 1,
        [LocalizableEnum("Purple - LandeZa FilmPack")]
        [AppKitEnum("Purple")]
        Purple = 2,
        [LocalizableEnum("Purplish blue - LandeZa FilmPack")]
        [AppKitEnum("PurplishBlue")]
        PurplishBlue = 3,
        [LocalizableEnum("Blue - LandeZa FilmPack")]
        [AppKitEnum("Blue")]
        Blue = 4,
        [LocalizableEnum("Cyan - LandeZa FilmPack")]
        [AppKitEnum("Cyan")]
        Cyan = 5,
        [LocalizableEnum("Bright cyan - LandeZa FilmPack")]
        [AppKitEnum("BrightCyan")]
        BrightCyan = 6,
        [LocalizableEnum("Green - LandeZa FilmPack")]
        [AppKitEnum("Green")]
        Green = 7,
        [LocalizableEnum("Yellow - LandeZa FilmPack")]
        [AppKitEnum("Yellow")]
        Yellow = 8,
        [LocalizableEnum("Light orange - LandeZa FilmPack")]
        [AppKitEnum("LightOrange")]
        LightOrange = 9,
        [LocalizableEnum("Orange - LandeZa FilmPack")]
        [AppKitEnum("Orange")]
        Orange = 10,
        [LocalizableEnum("Bright orange - LandeZa FilmPack")]
        [AppKitEnum("BrightOrange")]
        BrightOrange = 11,
        [LocalizableEnum("Dark orange - LandeZa FilmPack")]
        [AppKitEnum("DarkOrange")]
        DarkOrange = 12,
        [LocalizableEnum("Magenta - LandeZa FilmPack")]
        [AppKitEnum("Magenta")]
        Magenta = 13,
        [LocalizableEnum("Pink - LandeZa FilmPack")]
        [AppKitEnum("Pink")]
        Pink = 14,
        [LocalizableEnum("Red - LandeZa FilmPack")]
        [AppKitEnum("Red")]
        Red = 15,
        [LocalizableEnum("Brown - LandeZa FilmPack")]
        [AppKitEnum("Brown")]
        Brown = 16,
        /// <summary>
        /// To add a filter after WarmTone, give it a LocalizableEnum string, a matching Resources
        /// entry and an AppKitEnum key. FilterViewModel only offers it when the restriction's
        /// AllowedFilters contains that key.
        /// </summary>
        [LocalizableEnum("Warm tone - LandeZa FilmPack")]
        [AppKitEnum("WarmTone")]
        WarmTone = 17,
    }
}
