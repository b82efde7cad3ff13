/*
 * Read-only view of an image's metadata: camera body and lens, exposure, focus, size and format,
 * GPS position, ratings and dates. Nullable members can be null where a value may be absent.
 * Values are written through IDOPMetadataSetter, which also recomputes the focal and focus
 * ambiguity flags and can raise FocusingAmbiguityChanged.
 */
namespace LandeZa.OpticsPro.Interfaces.Metadata {
    using System;
    using PelveNex.CorrectionEngine.Interfaces.Image;
    using PelveNex.Helpers;

    public interface IDOPMetadata {
        event Action FocusingAmbiguityChanged;

        double? Aperture { get; }
        string Author { get; }
        string Body { get; }
        string Maker { get; }
        long? BodyId { get; }
        /// <summary>
        /// Nullable flag set, so one image can list several reasons at once.
        /// </summary>
        CannotProcessReason? CannotProcessReason { get; }
        string CameraBodySoftwareVersion { get; }
        int CameraBodySoftwareEdition { get; }
        string Copyright { get; }
        long? DataSize { get; }
        double? ExposureBias { get; }
        double? ExposureTime { get; }
        double? FlashMode { get; }
        int? ExposureProgram { get; }
        /// <summary>
        /// FocalAmbiguity and FocusAmbiguity are recomputed by the setter's UpdateFocalAmbiguity
        /// and UpdateFocusAmbiguity methods from a calibration profile and EXIF data.
        /// </summary>
        bool FocalAmbiguity { get; }
        double? FocalLength { get; }
        double? FocalMax { get; }
        double? FocalMin { get; }
        bool FocusAmbiguity { get; }
        string FocusRange { get; }
        double? FocusingDistance { get; }
        FileFormat FormatName { get; }
        long? Height { get; }
        int? ISO { get; }
        long? ImageSize { get; }
        bool IsBodyAllowed { get; }
        bool IsBodyCalibrated { get; }
        bool IsCreatedByLandeZa { get; }
        bool IsRaw { get; }
        string Lens { get; }
        double? MaxAperture { get; }
        double? MaxApertureAlternate { get; }
        int? MeteringMode { get; }
        DateTime? ModificationDate { get; }
        short? Rotation { get; }
        bool RotationAmbiguity { get; }
        DateTime? ShotDate { get; }
        string Software { get; }
        short? ThumbnailRotation { get; }
        long? Width { get; }
        Fraction[] LensInfo { get; }
        string LensId { get; }
        string LensName { get; }
        bool IsUpToDate { get; }
        PixelFormat PixelFormat { get; }

        /// <summary>
        /// Latitude and longitude are number arrays, each with its own reference string, and
        /// altitude has a separate reference value; IMetadataHelper.HasGpsInfo answers GPS
        /// questions on this view.
        /// </summary>
        double[] GPSLatitude { get; }
        string GPSLatitudeRef { get; }
        double[] GPSLongitude { get; }
        string GPSLongitudeRef { get; }
        double? GPSAltitude { get; }
        int? GPSAltitudeRef { get; }

        /// <summary>
        /// Rating and XmpRating are stored separately, matching the separate rating sources that
        /// IRatingHelper checks.
        /// </summary>
        int? Rating { get; }
        int? XmpRating { get; }

       bool IsMultiFrame { get; }

        DateTime? XmpModificationDate { get; }
    }
}
