/*
 * Defines typed names for metadata tags and a managed Exif object that reads them. Each ExifKey is
 * a dotted string, compared by its text. The static keys name standard image and photo tags plus a
 * set of engine-specific tags. Exif takes its storage and indexer from its wrapper base and adds a
 * factory and TryGetValue, which looks a key up and converts the result to the requested type,
 * returning false instead of throwing.
 */
namespace PelveNex.CorrectionEngine.Images
{
    using System;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using PelveNex.CorrectionEngine.Base;
    using PelveNex.Interfaces;

    public class ExifKey : IEquatable<ExifKey>, PelveNex.Interfaces.IExifKey
    {
        /// <summary>
        /// Null is accepted here, and two keys made from null compare equal, since string == treats
        /// two nulls as equal.
        /// </summary>
        private readonly String m_key;

        public ExifKey(String key)
        {
            m_key = key;
        }

        public virtual String Key
        {
            get { return this.m_key; }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool Equals(ExifKey other)
        {
            // Comparison is ordinal and case-sensitive, so "Exif.Image.Make" and "exif.image.make"
            // are different keys.
            return other != null && this.Key == other.Key;
        }

        #region Exif tags
        // ImageCreation Group
        public static readonly ExifKey ImageWidth = new ExifKey("Exif.Image.ImageWidth");
        /// <summary>
        /// Several keys carry the tag's own name rather than the property name: ImageHeight reads
        /// ImageLength here, and later Author reads Artist, Aperture reads FNumber and LensID reads
        /// LensSerialNumber.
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
        // XMPData Group
        public static readonly ExifKey XMP = new ExifKey("Exif.Image.XmlPacket");
        // Copyright Group
        public static readonly ExifKey Copyright = new ExifKey("Exif.Image.Copyright");
        // Photo Group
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
        // HDE Specific Group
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

        #endregion
    }

    public partial class Exif : ExifWrapper, IExif
    {
        internal Exif()
            : base()
        {
        }

        /// <summary>
        /// The constructor is internal, so code outside this assembly obtains an Exif only through
        /// this factory.
        /// </summary>
        public static IExif CreateEmpty()
        {
            return new Exif();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool TryGetValue<TValue>(IExifKey key, out TValue value)
        {
            // value is set first so that every false return leaves it at default(TValue), for
            // example 0 for int or null for string.
            value = default(TValue);
            Object tmpValue = this[key];
            if (tmpValue == null)
            {
                return false;
            }

            // Conversion is skipped when the caller asks for object or when the stored value
            // already has exactly TValue's type. A value of a derived type still goes through
            // ChangeType.
            if (typeof(System.Object) != typeof(TValue)
                && tmpValue.GetType() != typeof(TValue))
            {
                try
                {
                    // Invariant culture keeps number parsing independent of the machine: a stored
                    // string "2.8" requested as double gives 2.8, even where the comma is the
                    // decimal mark.
                    tmpValue = Convert.ChangeType(tmpValue,
                                                  typeof(TValue),
                                                  CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    // Any conversion failure, such as "abc" requested as int, becomes a false
                    // return rather than an exception.
                    return false;
                }
            }
            value = (TValue)tmpValue;
            return true;
        }
    }
}
