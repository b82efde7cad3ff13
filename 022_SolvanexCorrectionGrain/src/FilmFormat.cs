/*
 * Defines four film format choices, each pairing a localizable display text with a separate key
 * string: Auto24x36 is shown as "Auto - 24x36" but carries the key "24x36".
 */
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.LocalizationHelpers;
using System.ComponentModel;

namespace Solvanex.Correction.Grain
{
  [Localizable(true)]
  [TypeConverter(typeof(LocalizedEnumConverter))]
  public enum FilmFormat
  {
    [LocalizableEnum("Auto - 24x36")]
    [AppKitEnum("24x36")]
    Auto24x36,

    [LocalizableEnum("Auto - Medium format")]
    [AppKitEnum("Medium")]
    AutoMedium,

    [LocalizableEnum("Auto - Large format")]
    [AppKitEnum("Large")]
    AutoLarge,

    [LocalizableEnum("Manual")]
    [AppKitEnum("Custom")]
    Manual,
  }
}
