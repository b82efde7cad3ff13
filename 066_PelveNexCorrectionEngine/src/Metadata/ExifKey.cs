/*
 * Names metadata tags for the Exif class, whose indexer, Remove and description lookup pass Key to
 * the native metadata, and whose GetAllKeys wraps each native key string in a new ExifKey. An
 * instance only wraps a string. The static fields are ready-made keys, so callers name tags
 * without spelling strings. Equals(ExifKey) compares strings, but Equals(object) and GetHashCode
 * are not overridden, so those keep reference identity: two separate instances with the same
 * string match through Equals(ExifKey) only.
 */
namespace PelveNex.CorrectionEngine.Metadata
{
    using System;
    using PelveNex.CorrectionEngine.Interfaces.Metadata;

    /// <summary>
    /// Names one metadata tag by its "Exif.Group.Name" key. Two keys are equal when their key
    /// strings match exactly. (The key table of the older Images/ExifData.cs, which stays out,
    /// plus the keys the callers name.)
    /// </summary>
    public class ExifKey : IEquatable<ExifKey>, IExifKey
    {
        /// <summary>
        /// Stored as given and never checked, so it may be null or empty; Key then returns that
        /// value unchanged.
        /// </summary>
        private readonly String m_key;

        /// <summary>
        /// No validation: any string is accepted, and a string the native metadata does not hold
        /// simply reads as a missing tag through the Exif indexer.
        /// </summary>
        public ExifKey(String key)
        {
            m_key = key;
        }

        /// <summary>
        /// Both Equals and the Exif indexer read this property, not m_key, so an override changes
        /// how a tag is looked up and how keys compare.
        /// </summary>
        public virtual String Key
        {
            get { return this.m_key; }
        }

        /// <summary>
        /// String == is ordinal and case-sensitive, so "Exif.Image.Make" and "exif.image.make"
        /// differ. Two keys holding null are equal, and a null argument gives false.
        /// </summary>
        public virtual bool Equals(ExifKey other)
        {
            return other != null && this.Key == other.Key;
        }

        public static readonly ExifKey ImageWidth = new ExifKey("Exif.Image.ImageWidth");
        /// <summary>
        /// Field names and tag strings need not match: this field's key is ImageLength. The same
        /// holds for Author (Artist), Aperture (FNumber) and LensID (LensSerialNumber), so go by
        /// the string.
        /// </summary>
        public static readonly ExifKey ImageHeight = new ExifKey("Exif.Image.ImageLength");
        public static readonly ExifKey BitsPerSample = new ExifKey("Exif.Image.BitsPerSample");
        public static readonly ExifKey Maker = new ExifKey("Exif.Image.Make");
        public static readonly ExifKey Model = new ExifKey("Exif.Image.Model");
        public static readonly ExifKey Orientation = new ExifKey("Exif.Image.Orientation");
        public static readonly ExifKey XResolution = new ExifKey("Exif.Image.XResolution");
        public static readonly ExifKey YResolution = new ExifKey("Exif.Image.YResolution");
        public static readonly ExifKey ResolutionUnit = new ExifKey("Exif.Image.ResolutionUnit");
        public static readonly ExifKey Software = new ExifKey("Exif.Image.Software");
        public static readonly ExifKey DateTime = new ExifKey("Exif.Image.DateTime");
        public static readonly ExifKey Author = new ExifKey("Exif.Image.Artist");
        public static readonly ExifKey XMP = new ExifKey("Exif.Image.XmlPacket");
        public static readonly ExifKey Copyright = new ExifKey("Exif.Image.Copyright");
        public static readonly ExifKey ExposureTime = new ExifKey("Exif.Photo.ExposureTime");
        public static readonly ExifKey ExposureBias = new ExifKey("Exif.Photo.ExposureBiasValue");
        public static readonly ExifKey MeteringMode = new ExifKey("Exif.Photo.MeteringMode");
        public static readonly ExifKey Aperture = new ExifKey("Exif.Photo.FNumber");
        public static readonly ExifKey IsoSpeedRating = new ExifKey("Exif.Photo.ISOSpeedRatings");
        public static readonly ExifKey FocalLength = new ExifKey("Exif.Photo.FocalLength");
        public static readonly ExifKey Flash = new ExifKey("Exif.Photo.Flash");
        public static readonly ExifKey ExifImageWidth = new ExifKey("Exif.Photo.PixelXDimension");
        public static readonly ExifKey ExifImageHeight = new ExifKey("Exif.Photo.PixelYDimension");
        public static readonly ExifKey ExifColorSpace = new ExifKey("Exif.Photo.ColorSpace");
        public static readonly ExifKey LensID = new ExifKey("Exif.Photo.LensSerialNumber");
        public static readonly ExifKey LensName = new ExifKey("Exif.Photo.LensModel");
        /// <summary>
        /// These keys use the "Landeza.Image." prefix rather than "Exif.", and matching is exact,
        /// so the lowercase z must be kept as written.
        /// </summary>
        public static readonly ExifKey LandeZaIsRaw = new ExifKey("Landeza.Image.IsRaw");
        public static readonly ExifKey LandeZaIsSRaw = new ExifKey("Landeza.Image.IsSRaw");
        public static readonly ExifKey LandeZaIsCRaw = new ExifKey("Landeza.Image.IsCRaw");
        public static readonly ExifKey LandeZaColorSpace = new ExifKey("Landeza.Image.ColorSpace");
        public static readonly ExifKey LandeZaBayerGrid = new ExifKey("Landeza.Image.BayerGrid");
        public static readonly ExifKey LandeZaBayerPhase = new ExifKey("Landeza.Image.BayerPhase");
        public static readonly ExifKey LandeZaRawDataPrecision = new ExifKey("Landeza.Image.RawDataPrecision");
        public static readonly ExifKey LandeZaWhiteBalanceMode = new ExifKey("Landeza.Image.WhiteBalanceMode");
        public static readonly ExifKey LandeZaWhiteBalanceScales = new ExifKey("Landeza.Image.WhiteBalanceScales");
        public static readonly ExifKey LandeZaLensInfo = new ExifKey("Landeza.Image.LensInfo");
        public static readonly ExifKey LandeZaFocusingDistance = new ExifKey("Landeza.Image.FocusingDistance");
        public static readonly ExifKey LandeZaBodyType = new ExifKey("Landeza.Image.BodyType");
        public static readonly ExifKey LandeZaJpegDimensions = new ExifKey("Landeza.Image.JpegDimensions");
        public static readonly ExifKey LandeZaMakerModel = new ExifKey("Landeza.Image.MakerModel");
        public static readonly ExifKey LandeZaSubjectDistance = new ExifKey("Landeza.Image.SubjectDistance");
        public static readonly ExifKey MaxAperture = new ExifKey("Exif.Photo.MaxApertureValue");
        /// <summary>
        /// A second, separate key. Reading MaxAperture never returns a value stored under this one,
        /// so a caller wanting either must ask for both.
        /// </summary>
        public static readonly ExifKey MaxApertureAlternate = new ExifKey("Landeza.Image.MaxAperture");
        public static readonly ExifKey SceneCaptureType = new ExifKey("Exif.Photo.SceneCaptureType");
        public static readonly ExifKey ExposureProgram = new ExifKey("Exif.Photo.ExposureProgram");
        public static readonly ExifKey DateTimeOriginal = new ExifKey("Exif.Photo.DateTimeOriginal");
        public static readonly ExifKey Rating = new ExifKey("Exif.Image.Rating");
        public static readonly ExifKey GPSAltitude = new ExifKey("Exif.GPSInfo.GPSAltitude");
        public static readonly ExifKey GPSAltitudeRef = new ExifKey("Exif.GPSInfo.GPSAltitudeRef");
        public static readonly ExifKey GPSLatitude = new ExifKey("Exif.GPSInfo.GPSLatitude");
        public static readonly ExifKey GPSLatitudeRef = new ExifKey("Exif.GPSInfo.GPSLatitudeRef");
        public static readonly ExifKey GPSLongitude = new ExifKey("Exif.GPSInfo.GPSLongitude");
        public static readonly ExifKey GPSLongitudeRef = new ExifKey("Exif.GPSInfo.GPSLongitudeRef");
        /// <summary>
        /// Like every key here, it only names the tag. Whether the native metadata holds a value
        /// for it shows only when it is read, and a missing tag reads as null.
        /// </summary>
        public static readonly ExifKey LandeZaHasExtraFrames = new ExifKey("Landeza.Image.HasExtraFrames");
    }
}
