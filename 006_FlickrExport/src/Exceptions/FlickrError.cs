/*
 * Lists the error categories the exceptions report. Each value has an English description that
 * LocalizedEnumConverter turns into the text shown by FlickrException.Message.
 */
using PelveNex.LocalizationHelpers;
using System.ComponentModel;

namespace FlickrExport.Exceptions
{
    [Localizable(true)]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum FlickrError
    {
        [LocalizableEnum("An unknown error occurred")]
        UnknownError = 0,
        [LocalizableEnum("Upload failed")]
        UploadFailure = 1,
        [LocalizableEnum("The set was not found")]
        PhotosetNotFound = 2,
        [LocalizableEnum("The photo could not be found and added to the set")]
        PhotoNotFound = 3,
        [LocalizableEnum("The photo is already in the set")]
        PhotoAlreadyInSet = 4,
        [LocalizableEnum("There are too many photos in the set")]
        MaximumNumberOfPhotosInSet = 5,
        [LocalizableEnum("There are too many sets")]
        MaximumNumberOfSet = 6,
        [LocalizableEnum("Storage limit exceeded")]
        UploadLimitExceeded = 7,
        [LocalizableEnum("Authorization failed")]
        AuthenticationError = 8,
        [LocalizableEnum("Flickr is not available at the moment")]
        ServiceUnavailable = 9,
        [LocalizableEnum("LandeZa OpticsPro could not connect to Flickr. Please make sure you are connected to the Internet or try again later.")]
        NotConnected = 10,
        /// <summary>
        /// This shares the exact text of UnknownError, so users cannot tell the two apart, while
        /// code can still branch on the value.
        /// </summary>
        [LocalizableEnum("An unknown error occurred")]
        FlickrInternalError = 11,
    }
}
