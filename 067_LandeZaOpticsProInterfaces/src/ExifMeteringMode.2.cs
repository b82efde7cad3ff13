/*
 * A short-backed enum of exposure metering modes. Each member carries a label string, and the type
 * is marked Localizable and bound to LocalizedEnumConverter for conversion.
 */
namespace LandeZa.OpticsPro.Interfaces
{
    using PelveNex.LocalizationHelpers;
    using System.ComponentModel;

    [Localizable(true)]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum ExifMeteringMode : short
    {
        #region Values

        /// <summary>
        /// NotDefined is zero, which is also the enum's default value, and it is labelled
        /// "Unknown".
        /// </summary>
        [LocalizableEnumAttribute("Unknown")]
        NotDefined = 0,
        [LocalizableEnumAttribute("Average")]
        Average = 1,
        [LocalizableEnumAttribute("Center weighted average")]
        CenterWeightedAverage = 2,
        [LocalizableEnumAttribute("Spot")]
        Spot = 3,
        [LocalizableEnumAttribute("Multi-spot")]
        MultiSpot = 4,
        /// <summary>
        /// The member is named Pattern but labelled "Multi-zone".
        /// </summary>
        [LocalizableEnumAttribute("Multi-zone")]
        Pattern = 5,
        [LocalizableEnumAttribute("Partial")]
        Partial = 6,
        /// <summary>
        /// Other jumps to 255, so values 7 to 254 have no named member.
        /// </summary>
        [LocalizableEnumAttribute("Other")]
        Other = 255,
        #endregion
    }
}
