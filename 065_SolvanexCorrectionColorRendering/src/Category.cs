/*
 * Lists the categories a color rendering can belong to, each with a display label given through
 * LocalizableEnum; the enum is marked localizable and converted by LocalizedEnumConverter.
 */
using System.ComponentModel;

using PelveNex.LocalizationHelpers;

namespace Solvanex.Correction.ColorRendering
{
    [Localizable(true)]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum Category
    {
        /// <summary>
        /// Original is the first member, so it is the default value of the enum and is labelled as
        /// generic renderings.
        /// </summary>
        [LocalizableEnum("Generic renderings")]
        Original,
        [LocalizableEnum("Camera body")]
        CameraBody,
        [LocalizableEnum("Color positive films")]
        ColorPositive,
        [LocalizableEnum("Color negative films - LandeZa FilmPack")]
        ColorNegative,
        [LocalizableEnum("Black & white films - LandeZa FilmPack")]
        BlackAndWhite,
        [LocalizableEnum("Cross processed films - LandeZa FilmPack")]
        CrossProcessed,
        [LocalizableEnum("ICC profile")]
        ICC,
    }
}
