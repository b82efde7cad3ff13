/*
 * Names the EXIF metering modes by position with implicit values, so NotDefined is 0, Average is 1
 * and Other is 7. Display texts are resolved through LocalizedEnumConverter.
 */
namespace LandeZa.OpticsPro.Interfaces
{
    using System.ComponentModel;
    using PelveNex.LocalizationHelpers;

    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum ExifMeteringMode
    {
        [LocalizableEnum("Unknown")]
        NotDefined,

        [LocalizableEnum("Average")]
        Average,

        /// <summary>
        /// Only this member names Properties.Resources as the resource type for its localized text.
        /// </summary>
        [LocalizableEnum("CenterWeightedAverage", LocResourceFullType = typeof(Properties.Resources))]
        CenterWeightedAverage,

        [LocalizableEnum("Spot")]
        Spot,

        [LocalizableEnum("MultiSpot")]
        MultiSpot,

        [LocalizableEnum("Pattern")]
        Pattern,

        [LocalizableEnum("Partial")]
        Partial,

        [LocalizableEnum("Other")]
        Other
    }
}
