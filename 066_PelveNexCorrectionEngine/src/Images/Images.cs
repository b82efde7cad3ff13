/*
 * Holds the option objects for image loading and saving, the pixel format description and the save
 * exception. The load and save option classes keep plain settings, and GenerateLoadOptions and
 * GenerateSaveOptions turn them into string-keyed dictionaries. PixelFormat pairs a channel
 * layout, a sample size and a planar flag; it has sixty predefined combinations and compares by
 * value over those three fields. The MarshalAs(U1) attributes on bool parameters and accessors
 * make each bool cross to native code as a single byte.
 */
namespace PelveNex.CorrectionEngine.Image
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;
    using PelveNex.Interfaces;
    using PelveNex.CorrectionEngine.Interfaces.Image;

    /// <summary>
    /// Selects which metadata is read when an image is loaded. The parameterless constructor gives
    /// the usual set, and the three-flag constructor sets each flag explicitly.
    /// </summary>
    public class LoadImageOptions
    {
        public LoadImageOptions([MarshalAs(UnmanagedType.U1)] bool exif,
                                [MarshalAs(UnmanagedType.U1)] bool makerNote,
                                [MarshalAs(UnmanagedType.U1)] bool xmpSidecar)
        {
            m_Exif = exif;
            m_MakerNote = makerNote;
            m_XMPSidecar = xmpSidecar;
        }

        public LoadImageOptions()
        {
            // Default load settings: EXIF and maker notes on, XMP sidecar off. This is the
            // instance that Default returns.
            m_Exif = true;
            m_MakerNote = true;
            m_XMPSidecar = false;
        }

        /// <summary>
        /// Default and AllFalse each return one shared instance, not a fresh copy. Because the
        /// properties have setters, changing a flag on either one changes it for every later caller
        /// of that property.
        /// </summary>
        public static LoadImageOptions Default
        {
            get { return defaultInstance; }
        }

        public static LoadImageOptions AllFalse
        {
            get { return allFalseInstance; }
        }

        /// <summary>
        /// Changing a flag affects only dictionaries generated afterwards, because
        /// GenerateLoadOptions copies each value at call time.
        /// </summary>
        public bool Exif
        {
            [return: MarshalAs(UnmanagedType.U1)] get { return m_Exif; }
            [param: MarshalAs(UnmanagedType.U1)] set { m_Exif = value; }
        }

        public bool MakerNote
        {
            [return: MarshalAs(UnmanagedType.U1)] get { return m_MakerNote; }
            [param: MarshalAs(UnmanagedType.U1)] set { m_MakerNote = value; }
        }

        public bool XMPSidecar
        {
            [return: MarshalAs(UnmanagedType.U1)] get { return m_XMPSidecar; }
            [param: MarshalAs(UnmanagedType.U1)] set { m_XMPSidecar = value; }
        }

        /// <summary>
        /// Builds a new dictionary on each call with exactly three entries, LoadExif, LoadMakerNote
        /// and LoadXMPSidecar, each holding the current flag as a boxed bool. The default options
        /// give true, true and false. Each key is added once to an empty dictionary, so Add never
        /// meets a duplicate.
        /// </summary>
        internal Collection.Dictionary GenerateLoadOptions()
        {
            Collection.Dictionary loadOptions = new Collection.Dictionary();

            const string LOAD_IMAGE_OPTION_LOAD_EXIF = "LoadExif";
            const string LOAD_IMAGE_OPTION_LOAD_MAKER_NOTE = "LoadMakerNote";
            const string LOAD_IMAGE_OPTION_LOAD_XMPSIDECAR = "LoadXMPSidecar";

            {
                bool loadExif = m_Exif;
                loadOptions.Add(LOAD_IMAGE_OPTION_LOAD_EXIF, loadExif);
            }

            {
                bool loadMakerNote = m_MakerNote;
                loadOptions.Add(LOAD_IMAGE_OPTION_LOAD_MAKER_NOTE, loadMakerNote);
            }

            {
                bool loadXMPSidecar = m_XMPSidecar;
                loadOptions.Add(LOAD_IMAGE_OPTION_LOAD_XMPSIDECAR, loadXMPSidecar);
            }

            return loadOptions;
        }

        // Cache default instance of LoadImageOptions
        private static LoadImageOptions defaultInstance = new LoadImageOptions();
        /// <summary>
        /// Static initializers run once, when the class is first used, so both cached instances
        /// exist before Default or AllFalse can be read.
        /// </summary>
        private static LoadImageOptions allFalseInstance = new LoadImageOptions(false, false, false);

        private bool m_Exif;
        private bool m_MakerNote;
        private bool m_XMPSidecar;
    }

    /// <summary>
    /// Carries the format settings for saving an image, plus two flags for metadata and colour
    /// profile output.
    /// </summary>
    public class SaveImageOptions : ISaveImageOptions
    {
        public SaveImageOptions()
        {
            // Defaults: 8-bit TIFF forcing off, TIFF compression off, JPEG quality 100, and EXIF
            // and colour space both saved.
            m_TIFFForce8bits = false;
            m_TIFFCompression = false;
            m_JPEGQuality = 100u;
            SaveExif = true;
            SaveColorSpace = true;
        }

        /// <summary>
        /// Whether the image's EXIF and its colour profile are written with it; both are on by
        /// default.
        /// </summary>
        public bool SaveExif { get; set; }

        public bool SaveColorSpace { get; set; }

        /// <summary>
        /// Like LoadImageOptions.Default, this is a single shared, mutable instance.
        /// </summary>
        public static SaveImageOptions Default
        {
            get { return defaultInstance; }
        }

        public bool TIFFForce8bits
        {
            [return: MarshalAs(UnmanagedType.U1)] get { return m_TIFFForce8bits; }
            [param: MarshalAs(UnmanagedType.U1)] set { m_TIFFForce8bits = value; }
        }

        public bool TIFFCompression
        {
            [return: MarshalAs(UnmanagedType.U1)] get { return m_TIFFCompression; }
            [param: MarshalAs(UnmanagedType.U1)] set { m_TIFFCompression = value; }
        }

        /// <summary>
        /// The stored quality always stays between 0 and 100, because the constructor sets 100 and
        /// the setter rejects anything higher.
        /// </summary>
        public uint JPEGQuality
        {
            get { return m_JPEGQuality; }
            set
            {
                // The type is unsigned, so only the upper bound needs a check: 0 through 100 are
                // stored, while 101 throws and leaves the previous quality in place.
                if (value > 100u)
                {
                    throw new ArgumentOutOfRangeException("Value must be between 0 and 100");
                }
                m_JPEGQuality = value;
            }
        }

        /// <summary>
        /// Only the three format settings go into the dictionary, as ForceTiffTo8bits,
        /// TiffCompression and JpegQuality; SaveExif and SaveColorSpace stay as properties. With
        /// the defaults the result is false, false and 100, with the quality boxed as a uint rather
        /// than an int.
        /// </summary>
        internal Collection.Dictionary GenerateSaveOptions()
        {
            Collection.Dictionary saveOptions = new Collection.Dictionary();

            const string SAVE_IMAGE_OPTION_TIFF_FORCE_8BITS = "ForceTiffTo8bits";
            const string SAVE_IMAGE_OPTION_TIFF_COMPRESSION = "TiffCompression";
            const string SAVE_IMAGE_OPTION_JPEG_QUALITY = "JpegQuality";

            {
                // The boxed copies taken here are snapshots, so later property changes do not
                // reach a dictionary that was already returned.
                bool bForce = m_TIFFForce8bits;
                saveOptions.Add(SAVE_IMAGE_OPTION_TIFF_FORCE_8BITS, bForce);
            }

            {
                bool bCompress = m_TIFFCompression;
                saveOptions.Add(SAVE_IMAGE_OPTION_TIFF_COMPRESSION, bCompress);
            }

            {
                uint quality = m_JPEGQuality;
                saveOptions.Add(SAVE_IMAGE_OPTION_JPEG_QUALITY, quality);
            }

            return saveOptions;
        }

        // Cache default instance of SaveImageOptions
        private static SaveImageOptions defaultInstance = new SaveImageOptions();

        private bool m_TIFFForce8bits;
        private bool m_TIFFCompression;
        private uint m_JPEGQuality;
    }

    /// <summary>
    /// Describes a pixel layout by channel order, sample size and whether the channels are stored
    /// as separate planes. Instances compare by value, so a format built with the constructor
    /// equals the matching predefined field.
    /// </summary>
    public class PixelFormat
    {
        /// <summary>
        /// Thirty planar formats follow. Y and YA each come in PixelSize8u, PixelSizeL16s and
        /// PixelSizeB16s, while RGB, BGR and the four four-channel layouts also have PixelSizeL16x.
        /// Names ending in L or sL use PixelSizeL16s, and names ending in B or sB use
        /// PixelSizeB16s.
        /// </summary>
        public static PixelFormat PixelFormatPlanarY8 = new PixelFormat(PixelType.PixelTypeY, PixelSize.PixelSize8u, true);
        public static PixelFormat PixelFormatPlanarY16L = new PixelFormat(PixelType.PixelTypeY, PixelSize.PixelSizeL16s, true);
        public static PixelFormat PixelFormatPlanarY16B = new PixelFormat(PixelType.PixelTypeY, PixelSize.PixelSizeB16s, true);
        public static PixelFormat PixelFormatPlanarYA8 = new PixelFormat(PixelType.PixelTypeYA, PixelSize.PixelSize8u, true);
        public static PixelFormat PixelFormatPlanarYA16L = new PixelFormat(PixelType.PixelTypeYA, PixelSize.PixelSizeL16s, true);
        public static PixelFormat PixelFormatPlanarYA16B = new PixelFormat(PixelType.PixelTypeYA, PixelSize.PixelSizeB16s, true);
        public static PixelFormat PixelFormatPlanarRGB8u = new PixelFormat(PixelType.PixelTypeRGB, PixelSize.PixelSize8u, true);
        public static PixelFormat PixelFormatPlanarBGR8u = new PixelFormat(PixelType.PixelTypeBGR, PixelSize.PixelSize8u, true);
        public static PixelFormat PixelFormatPlanarRGB16sL = new PixelFormat(PixelType.PixelTypeRGB, PixelSize.PixelSizeL16s, true);
        public static PixelFormat PixelFormatPlanarBGR16sL = new PixelFormat(PixelType.PixelTypeBGR, PixelSize.PixelSizeL16s, true);
        public static PixelFormat PixelFormatPlanarRGB16sB = new PixelFormat(PixelType.PixelTypeRGB, PixelSize.PixelSizeB16s, true);
        public static PixelFormat PixelFormatPlanarBGR16sB = new PixelFormat(PixelType.PixelTypeBGR, PixelSize.PixelSizeB16s, true);
        public static PixelFormat PixelFormatPlanarRGB16x = new PixelFormat(PixelType.PixelTypeRGB, PixelSize.PixelSizeL16x, true);
        public static PixelFormat PixelFormatPlanarBGR16x = new PixelFormat(PixelType.PixelTypeBGR, PixelSize.PixelSizeL16x, true);
        public static PixelFormat PixelFormatPlanarRGBA8u = new PixelFormat(PixelType.PixelTypeRGBA, PixelSize.PixelSize8u, true);
        public static PixelFormat PixelFormatPlanarBGRA8u = new PixelFormat(PixelType.PixelTypeBGRA, PixelSize.PixelSize8u, true);
        public static PixelFormat PixelFormatPlanarARGB8u = new PixelFormat(PixelType.PixelTypeARGB, PixelSize.PixelSize8u, true);
        public static PixelFormat PixelFormatPlanarABGR8u = new PixelFormat(PixelType.PixelTypeABGR, PixelSize.PixelSize8u, true);
        public static PixelFormat PixelFormatPlanarRGBA16sL = new PixelFormat(PixelType.PixelTypeRGBA, PixelSize.PixelSizeL16s, true);
        public static PixelFormat PixelFormatPlanarBGRA16sL = new PixelFormat(PixelType.PixelTypeBGRA, PixelSize.PixelSizeL16s, true);
        public static PixelFormat PixelFormatPlanarARGB16sL = new PixelFormat(PixelType.PixelTypeARGB, PixelSize.PixelSizeL16s, true);
        public static PixelFormat PixelFormatPlanarABGR16sL = new PixelFormat(PixelType.PixelTypeABGR, PixelSize.PixelSizeL16s, true);
        public static PixelFormat PixelFormatPlanarRGBA16sB = new PixelFormat(PixelType.PixelTypeRGBA, PixelSize.PixelSizeB16s, true);
        public static PixelFormat PixelFormatPlanarBGRA16sB = new PixelFormat(PixelType.PixelTypeBGRA, PixelSize.PixelSizeB16s, true);
        public static PixelFormat PixelFormatPlanarARGB16sB = new PixelFormat(PixelType.PixelTypeARGB, PixelSize.PixelSizeB16s, true);
        public static PixelFormat PixelFormatPlanarABGR16sB = new PixelFormat(PixelType.PixelTypeABGR, PixelSize.PixelSizeB16s, true);
        public static PixelFormat PixelFormatPlanarRGBA16x = new PixelFormat(PixelType.PixelTypeRGBA, PixelSize.PixelSizeL16x, true);
        public static PixelFormat PixelFormatPlanarBGRA16x = new PixelFormat(PixelType.PixelTypeBGRA, PixelSize.PixelSizeL16x, true);
        public static PixelFormat PixelFormatPlanarARGB16x = new PixelFormat(PixelType.PixelTypeARGB, PixelSize.PixelSizeL16x, true);
        public static PixelFormat PixelFormatPlanarABGR16x = new PixelFormat(PixelType.PixelTypeABGR, PixelSize.PixelSizeL16x, true);
        /// <summary>
        /// The NoPlanar set repeats the same thirty combinations with the planar flag set to false.
        /// </summary>
        public static PixelFormat PixelFormatNoPlanarY8 = new PixelFormat(PixelType.PixelTypeY, PixelSize.PixelSize8u, false);
        public static PixelFormat PixelFormatNoPlanarY16L = new PixelFormat(PixelType.PixelTypeY, PixelSize.PixelSizeL16s, false);
        public static PixelFormat PixelFormatNoPlanarY16B = new PixelFormat(PixelType.PixelTypeY, PixelSize.PixelSizeB16s, false);
        public static PixelFormat PixelFormatNoPlanarYA8 = new PixelFormat(PixelType.PixelTypeYA, PixelSize.PixelSize8u, false);
        public static PixelFormat PixelFormatNoPlanarYA16L = new PixelFormat(PixelType.PixelTypeYA, PixelSize.PixelSizeL16s, false);
        public static PixelFormat PixelFormatNoPlanarYA16B = new PixelFormat(PixelType.PixelTypeYA, PixelSize.PixelSizeB16s, false);
        public static PixelFormat PixelFormatNoPlanarRGB8u = new PixelFormat(PixelType.PixelTypeRGB, PixelSize.PixelSize8u, false);
        public static PixelFormat PixelFormatNoPlanarBGR8u = new PixelFormat(PixelType.PixelTypeBGR, PixelSize.PixelSize8u, false);
        public static PixelFormat PixelFormatNoPlanarRGB16sL = new PixelFormat(PixelType.PixelTypeRGB, PixelSize.PixelSizeL16s, false);
        public static PixelFormat PixelFormatNoPlanarBGR16sL = new PixelFormat(PixelType.PixelTypeBGR, PixelSize.PixelSizeL16s, false);
        public static PixelFormat PixelFormatNoPlanarRGB16sB = new PixelFormat(PixelType.PixelTypeRGB, PixelSize.PixelSizeB16s, false);
        public static PixelFormat PixelFormatNoPlanarBGR16sB = new PixelFormat(PixelType.PixelTypeBGR, PixelSize.PixelSizeB16s, false);
        public static PixelFormat PixelFormatNoPlanarRGB16x = new PixelFormat(PixelType.PixelTypeRGB, PixelSize.PixelSizeL16x, false);
        public static PixelFormat PixelFormatNoPlanarBGR16x = new PixelFormat(PixelType.PixelTypeBGR, PixelSize.PixelSizeL16x, false);
        public static PixelFormat PixelFormatNoPlanarRGBA8u = new PixelFormat(PixelType.PixelTypeRGBA, PixelSize.PixelSize8u, false);
        public static PixelFormat PixelFormatNoPlanarBGRA8u = new PixelFormat(PixelType.PixelTypeBGRA, PixelSize.PixelSize8u, false);
        public static PixelFormat PixelFormatNoPlanarARGB8u = new PixelFormat(PixelType.PixelTypeARGB, PixelSize.PixelSize8u, false);
        public static PixelFormat PixelFormatNoPlanarABGR8u = new PixelFormat(PixelType.PixelTypeABGR, PixelSize.PixelSize8u, false);
        public static PixelFormat PixelFormatNoPlanarRGBA16sL = new PixelFormat(PixelType.PixelTypeRGBA, PixelSize.PixelSizeL16s, false);
        public static PixelFormat PixelFormatNoPlanarBGRA16sL = new PixelFormat(PixelType.PixelTypeBGRA, PixelSize.PixelSizeL16s, false);
        public static PixelFormat PixelFormatNoPlanarARGB16sL = new PixelFormat(PixelType.PixelTypeARGB, PixelSize.PixelSizeL16s, false);
        public static PixelFormat PixelFormatNoPlanarABGR16sL = new PixelFormat(PixelType.PixelTypeABGR, PixelSize.PixelSizeL16s, false);
        public static PixelFormat PixelFormatNoPlanarRGBA16sB = new PixelFormat(PixelType.PixelTypeRGBA, PixelSize.PixelSizeB16s, false);
        public static PixelFormat PixelFormatNoPlanarBGRA16sB = new PixelFormat(PixelType.PixelTypeBGRA, PixelSize.PixelSizeB16s, false);
        public static PixelFormat PixelFormatNoPlanarARGB16sB = new PixelFormat(PixelType.PixelTypeARGB, PixelSize.PixelSizeB16s, false);
        public static PixelFormat PixelFormatNoPlanarABGR16sB = new PixelFormat(PixelType.PixelTypeABGR, PixelSize.PixelSizeB16s, false);
        public static PixelFormat PixelFormatNoPlanarRGBA16x = new PixelFormat(PixelType.PixelTypeRGBA, PixelSize.PixelSizeL16x, false);
        public static PixelFormat PixelFormatNoPlanarBGRA16x = new PixelFormat(PixelType.PixelTypeBGRA, PixelSize.PixelSizeL16x, false);
        public static PixelFormat PixelFormatNoPlanarARGB16x = new PixelFormat(PixelType.PixelTypeARGB, PixelSize.PixelSizeL16x, false);
        public static PixelFormat PixelFormatNoPlanarABGR16x = new PixelFormat(PixelType.PixelTypeABGR, PixelSize.PixelSizeL16x, false);

        /// <summary>
        /// There is no validation: any pair of enum values, including pairs without a predefined
        /// field, produces an instance.
        /// </summary>
        public PixelFormat(PixelType type, PixelSize size, [MarshalAs(UnmanagedType.U1)] bool planar)
        {
            _m_pixelType = type;
            _m_pixelSize = size;
            _m_planar = planar;
        }

        public PixelType Type
        {
            get { return _m_pixelType; }
        }

        public PixelSize Size
        {
            get { return _m_pixelSize; }
        }

        public bool IsPlanar
        {
            [return: MarshalAs(UnmanagedType.U1)] get { return _m_planar; }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Equals(Object obj)
        {
            // Null, or any object that is not a PixelFormat, gives false rather than an exception.
            if (obj == null)
            {
                return false;
            }

            // The exact runtime types must match, so an instance of a subclass never equals a
            // plain PixelFormat, even with the same three fields.
            if (this.GetType() != obj.GetType())
            {
                return false;
            }

            PixelFormat other = (PixelFormat)obj;
            return (this._m_pixelType == other._m_pixelType) &&
                   (this._m_pixelSize == other._m_pixelSize) &&
                   (this._m_planar == other._m_planar);
        }

        /// <summary>
        /// Hashes the same three fields that Equals compares, so equal formats always hash alike.
        /// The steps give ((t + 391) * 23 + s) * 23 + p, where t is the type's hash, s is the size
        /// as an int and p is 1 for planar or 0 otherwise. For example, with t = 0, s = 0 and a
        /// planar format, the result is 391 * 529 + 1 = 206840.
        /// </summary>
        public override int GetHashCode()
        {
            int result = this._m_pixelType.GetHashCode() + 17 * 23;
            result = (int)this._m_pixelSize + result * 23;
            result = this._m_planar.GetHashCode() + result * 23;
            return result;
        }

        /// <summary>
        /// The three fields have no setters, so an instance's equality and hash never change after
        /// construction, which keeps it usable as a dictionary key.
        /// </summary>
        PixelType _m_pixelType;
        PixelSize _m_pixelSize;
        bool _m_planar;
    }
    #region Exceptions
    /// <summary>
    /// Derives from CorrectionEngineException, so a handler for that base type also catches it.
    /// Apart from the protected serialization constructor, instances are built from a message
    /// alone.
    /// </summary>
    [Serializable]
    public class SaveImageException : CorrectionEngineException
    {
        protected SaveImageException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        { }

        public SaveImageException(string message)
            : base(message)
        { }
    }
    #endregion
}
