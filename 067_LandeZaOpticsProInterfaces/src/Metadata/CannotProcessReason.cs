/*
 * Bit flags giving the reasons an image cannot be processed, with localized messages supplied
 * through the localized enum converter. Each reason is a distinct power of two, so several reasons
 * can be combined in one value.
 */
namespace LandeZa.OpticsPro.Interfaces.Metadata {
    using System;
    using System.ComponentModel;
    using PelveNex.LocalizationHelpers;

    [Localizable(true)]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    [Flags]
    public enum CannotProcessReason {
        /// <summary>
        /// Zero means no reason is set. To test for a reason, mask the value with a bitwise AND:
        /// FileNotFound | NotEnoughMemory is 0x60, and 0x60 AND 0x20 gives FileNotFound.
        /// </summary>
        Undefined = 0x00,
        [LocalizableEnum("This image cannot be processed since its EXIF data cannot be read or is corrupted.")]
        UnsupportedExif = 0x01,
        [LocalizableEnum("This image cannot be processed since it is too small.")]
        ImageSizeTooSmall = 0x02,
        [LocalizableEnum("This image cannot be processed since it was taken with a camera\r\nthat is not supported by this version of LandeZa OpticsPro.")]
        InvalidColorData = 0x04,
        [LocalizableEnum("This image cannot be processed since sRAW/mRAW format\r\nis not supported by LandeZa OpticsPro.")]
        FormatsRawNotSupported = 0x08,
        [LocalizableEnum("This image cannot be processed since it was taken with a camera\r\nthat is not supported by this version of LandeZa OpticsPro.")]
        CameraBodyNotAllowed = 0x10,
        [LocalizableEnum("This image cannot be processed since the source file could not be found.")]
        FileNotFound = 0x20,
        [LocalizableEnum("This image cannot be processed since there is not enough memory available.")]
        NotEnoughMemory = 0x40,
        [LocalizableEnum("This image cannot be processed because of an unknown error.\r\nIt may be corrupted or in an unsupported format.")]
        UnknownError = 0x80,
        /// <summary>
        /// BlackListed and IncompatibleRootType have no LocalizableEnum text attached.
        /// </summary>
        BlackListed = 0x100,
        IncompatibleRootType = 0x200
    }
}
