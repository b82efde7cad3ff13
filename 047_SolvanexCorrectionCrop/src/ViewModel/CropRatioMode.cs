/*
 * Lists the ratio constraint modes. Only the first two carry localized labels, while UserDefined
 * and BuildIn have none.
 */
using System.ComponentModel;
using PelveNex.LocalizationHelpers;

namespace Solvanex.Correction.Crop.ViewModel
{
    [TypeConverter(typeof(LocalizedEnumConverter))]
    [Localizable(true)]
    public enum CropRatioMode
    {
        [LocalizableEnum("Unconstrained")]
        Unconstraint,
        [LocalizableEnum("Preserve aspect ratio")]
        PreserveAspectRatio,
        
        UserDefined,
        BuildIn
    };
}
