/*
 * Writable side of image metadata, filled by loaders such as IMetadataHelper.LoadFromExif. Most
 * properties are write-only, but Height, Width, IsBodyAllowed and IsRaw can also be read. Besides
 * the setters, it loads from a file path, recomputes focal and focus ambiguity from a calibration
 * profile and EXIF data, and updates body permission from a software edition. It also resets the
 * cannot-process and body-calibrated states and exposes calls that raise the change events.
 */
namespace LandeZa.OpticsPro.Interfaces.Metadata {
    using System;
    using PelveNex.CorrectionEngine.Interfaces.Calibration;
    using PelveNex.CorrectionEngine.Interfaces.Image;
    using PelveNex.CorrectionEngine.Interfaces.Metadata;
    using PelveNex.Helpers;

    public interface IDOPMetadataSetter {
        double? Aperture { set; }
        string Author { set; }
        string Body { set; }
        string Maker { set; }
        long? BodyId { set; }
        CannotProcessReason? CannotProcessReason { set; }
        string Copyright { set; }
        long? DataSize { set; }
        double? ExposureBias { set; }
        double? ExposureTime { set; }
        double? FlashMode { set; }
        int? ExposureProgram { set; }
        bool FocalAmbiguity { set; }
        double? FocalLength { set; }
        double? FocalMax { set; }
        double? FocalMin { set; }
        bool FocusAmbiguity { set; }
        string FocusRange { set; }
        double? FocusingDistance { set; }
        FileFormat FormatName { set; }
        long? Height { get; set; }
        int? ISO { set; }
        long? ImageSize { set; }
        bool IsBodyAllowed { get; set; }
        bool IsRaw { get; set; }
        string Lens { set; }
        double? MaxAperture { set; }
        double? MaxApertureAlternate { set; }
        int? MeteringMode { set; }
        DateTime? ModificationDate { set; }
        short? Rotation { set; }
        bool RotationAmbiguity { set; }
        DateTime? ShotDate { set; }
        string Software { set; }
        short? ThumbnailRotation { set; }
        long? Width { get; set; }
        Fraction[] LensInfo { set; }
        string LensId { set; }
        string LensName { set; }
        string CameraBodySoftwareVersion { set; }
        bool IsUpToDate { set; }
        PixelFormat PixelFormat { set; }

        /// <summary>
        /// GPS coordinates are written as object arrays, while IDOPMetadata reads them as double
        /// arrays.
        /// </summary>
        object[] GPSLatitude { set; }
        string GPSLatitudeRef { set; }
        object[] GPSLongitude { set; }
        string GPSLongitudeRef { set; }
        double? GPSAltitude{ set; }
        int? GPSAltitudeRef { set; }

        int? Rating { set; }
        int? XmpRating { set; }

        bool IsMultiFrame { set; }

        DateTime? XmpModificationDate { set; }

        /// <summary>
        /// IsImageSupported checks a path; LoadFromFilePath reports success as a bool and returns
        /// the image info through its out parameter.
        /// </summary>
        bool IsImageSupported(string filePath);
        bool LoadFromFilePath(string filePath, out IImage imageInfo);

        void UpdateFocalAmbiguity(IProfile profile, IExif exif);

        void UpdateFocusAmbiguity(IProfile profile, IExif exif);

        /// <summary>
        /// CameraBodySoftwareEdition has no setter in this interface, so the edition value only
        /// enters through this call.
        /// </summary>
        void UpdateBodyAllowed(int cameraBodySoftwareEdition);

        void ResetCannotProcess();

        void ResetIsBodyCalibrated();

        /// <summary>
        /// Raising events is a separate call from setting values, so a writer can set many values
        /// and then notify listeners once.
        /// </summary>
        void RaiseMetadataChanged();
        void RaiseFocusingAmbiguityChanged();

    }
}
