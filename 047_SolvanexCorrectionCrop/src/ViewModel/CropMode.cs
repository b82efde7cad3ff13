/*
 * Lists the two crop modes, manual and automatic, whose display strings come through
 * LocalizedEnumConverter.
 */
using System.ComponentModel;
using PelveNex.LocalizationHelpers;

namespace Solvanex.Correction.Crop.ViewModel
{
    [TypeConverter(typeof(LocalizedEnumConverter))]
    [Localizable(true)]
    internal enum CropMode
    {
        [LocalizableEnum("Manual")]
        Manual,

        [LocalizableEnum("Auto based on keystoning / horizon")]
        Auto
    }
}
