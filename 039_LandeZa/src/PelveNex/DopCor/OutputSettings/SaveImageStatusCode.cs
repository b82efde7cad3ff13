/*
 * Codes for the outcome of saving a processed image, stored as short, with display text for the
 * type's LocalizedEnumConverter on each non-zero value.
 */
#region LandeZa Usings

using System.ComponentModel;
using System.Resources;
using PelveNex.LocalizationHelpers;
using PelveNex.Logger;

#endregion

namespace PelveNex.DopCor.OutputSettings
{
    [Localizable(true)]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum SaveImageStatusCode
        : short
    {
        /// <summary>
        /// Zero is the enum's default, so an unset status reads as Undefined, which has no display
        /// text.
        /// </summary>
        Undefined = 0,
        [LocalizableEnum("Unknown")]
        Unknown = 1,
        [LocalizableEnum("A file with the same name already exists")]
        FileAlreadyExists = 2,
        [LocalizableEnum("Not enough disk space")]
        NotEnoughDiskSpace = 3,
        [LocalizableEnum("Invalid format type")]
        InvalidFormat = 4,
        /// <summary>
        /// The {0} format item needs the ICC file name as its argument.
        /// </summary>
        [LocalizableEnum("ICC file {0} could not be found")]
        CouldNotFindCustomICC = 5,
        [LocalizableEnum("The processed image could not be retrieved")]
        CouldNotRetrieveTarget = 6,
    }
}
