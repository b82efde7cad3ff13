/*
 * Status codes for image, Exif and engine failures, plus enums for OpenCL device setup and memory
 * types. The engine codes carry localizable message templates through LocalizedEnumConverter.
 */
namespace PelveNex.CorrectionEngine.Interfaces.Exceptions 
{
    using System.ComponentModel;
    using PelveNex.LocalizationHelpers;
    using Properties;

    [Localizable(true)]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum EngineStatusCode
    {
        NoError = 0,
        /// <summary>
        /// The {0} in this template is a format slot, so code that formats it must supply one
        /// argument.
        /// </summary>
        [LocalizableEnum("Invalid parameters ({0})")]
        InvalidParameterValueError = 1,
        UnsupportedImageFormatError = 2,
        ExecutionCancel = 3,
        [LocalizableEnum("Internal error ({0})")]
        InternalError = 4,
        [LocalizableEnum("Watermark file not read correctly: file format not supported, file does not exists or incorrect geometry")]
        WatermarkFileError = 5,
        [LocalizableEnum("ICC OutputFormat file not read correctly: file does not exist of format is not valid")]
        ICCOutputFormatFileError = 6,
    }

    /// <summary>
    /// Only NoError has an explicit value and the rest number upward from it, so inserting a member
    /// renumbers every later one.
    /// </summary>
    public enum ExifStatusCode
    {
        NoError = 0,
        LoadExifError,
        LoadCancelled,
        BadFormatError,
        InternalError
    }

    public enum ImageStatusCode
    {
        NoError = 0,
        LoadInfoError,
        LoadImageError,
        LoadExifError,
        LoadCancelled,
        LoadPreviewError,
        LoadThumbnailError,
        SaveImageError,
        PixelFormatError,
        InternalError
    }
}

namespace PelveNex.CorrectionEngine.Interfaces.Initialization 
{
    public enum OpenCLDeviceInitError
    {
        NoError = 0,
        BlackListed,
        GeneralError
    }

    /// <summary>
    /// Carried by MemoryAllocationFailureEventArgs to say which kind of memory an allocation failed
    /// for.
    /// </summary>
    public enum MemoryType 
    {
        Generic,
        PoolTile,
        PoolTemp,
        AGP,
        VRAM,
    }
}
