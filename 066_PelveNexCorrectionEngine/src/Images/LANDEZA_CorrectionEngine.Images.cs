/*
 * Describes images to the engine. FileFormat names the save formats. IImage exposes dimensions,
 * pixel format, metadata, saving, patch queries, colour picking and a WPF BitmapSource view over
 * an image with native data behind ImageData. PixelSize and PixelType encode pixel layout.
 * SupportedImageState reports whether an image can be processed and, if not, the reason. Every
 * bool member is marshalled as one byte, so its values match a native one-byte bool.
 */
using PelveNex.CorrectionEngine.Base;
using PelveNex.Interfaces;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PelveNex.CorrectionEngine.Images {
    public enum FileFormat : int {
        [Description("NRW")] FileFormatNRW = 14,
        [Description("RW2")] FileFormatRW2 = 13,
        [Description("ORF")] FileFormatORF = 12,
        [Description("PEF")] FileFormatPEF = 11,
        [Description("RAF")] FileFormatRAF = 10,
        [Description("ARW")] FileFormatARW = 9,
        [Description("MRW")] FileFormatMRW = 8,
        [Description("NEF")] FileFormatNEF = 7,
        [Description("CRW")] FileFormatCRW = 6,
        [Description("CR2")] FileFormatCR2 = 5,
        /// <summary>
        /// Raw and non-raw DNG share the description "DNG", as do the two TIFF members, so the
        /// description alone cannot tell them apart.
        /// </summary>
        [Description("DNG")] FileFormatDNG_RAW = 4,
        [Description("DNG")] FileFormatDNG = 3,
        [Description("TIFF")] FileFormatTIFF_RAW = 2,
        [Description("TIFF")] FileFormatTIFF = 1,
        [Description("JPEG")] FileFormatJPEG = 0,
        /// <summary>
        /// Unknown is -1 rather than 0, so a default FileFormat value of 0 means JPEG.
        /// </summary>
        [Description("")] FileFormatUnknown = -1
    }

    public interface IImage : PelveNex.CorrectionEngine.Base.gr, INativeObject, PelveNex.Interfaces.IImageBase {
        uint Width { get; }
        uint Height { get; }
        uint WidthCropped { get; }
        uint HeightCropped { get; }
        PixelFormat Format { get; }
        PelveNex.Interfaces.IExif Exif { get; set; }
        PelveNex.Interfaces.IColorSpace ColorSpace { get; set; }
        bool IsPurgeable { [return: MarshalAs(UnmanagedType.U1)] get; }

        void Purge();
        [return: MarshalAs(UnmanagedType.U1)]
        bool Save(IImage preview, IImage thumbnail, string path, FileFormat format, SaveImageOptions options);
        [return: MarshalAs(UnmanagedType.U1)]
        bool Save(string path, FileFormat format, SaveImageOptions options);
        PelveNex.Interfaces.IRegion GetValidPatch(PelveNex.Interfaces.IRegion sourcePatch);
        PelveNex.Interfaces.IRegion GetValidPatch();
        PelveNex.Interfaces.IRegion GetInvalidPatch(PelveNex.Interfaces.IRegion sourcePatch);
        PelveNex.Interfaces.IRegion GetInvalidPatch();
        PelveNex.Interfaces.IImageBase GetInternalImage();
        BitmapSource ToBitmapSource();
        /// <summary>
        /// The radius overload also returns through nbPickedPixels how many pixels contributed to
        /// the colour; the shorter overload has neither radius nor count.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetColorAtPoint(uint x, uint y, uint radius, PelveNex.Interfaces.IColorSpace targetColorSpace, out System.Windows.Media.Color color, out uint nbPickedPixels);
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetColorAtPoint(uint x, uint y, PelveNex.Interfaces.IColorSpace targetColorSpace, out System.Windows.Media.Color color);
        IntPtr ImageData { get; }
    }

    public enum PixelSize : int {
        /// <summary>
        /// 1023 keeps the low ten bits, and every listed size is below 1024, so masking any of them
        /// with PixelSizeMask leaves it unchanged, e.g. 802 &amp; 1023 = 802.
        /// </summary>
        PixelSizeMask = 1023,
        PixelSize32f = 68,
        PixelSizeL16x = 802,
        PixelSizeB16s = 290,
        PixelSizeL16s = 34,
        PixelSize8u = 17,
        PixelSizeUnknown = 0,
    }

    public enum PixelType : int
    {
        /// <summary>
        /// Count is one past ABGR (8), which equals the number of values from Unknown 0 through 8:
        /// nine.
        /// </summary>
        PixelTypeCount = 9,
        PixelTypeABGR = 8,
        PixelTypeARGB = 7,
        PixelTypeBGRA = 6,
        PixelTypeRGBA = 5,
        PixelTypeBGR = 4,
        PixelTypeRGB = 3,
        PixelTypeYA = 2,
        PixelTypeY = 1,
        PixelTypeUnknown = 0
    }

    public enum SupportedImageState : int {
        EngineNotInitialized = 6,
        UnsupportedException = 5,
        UnsupportedExifFormat = 4,
        UnsupportedLuminance = 3,
        UnuspportedPhotometric = 2,
        UnsupportedDimensions = 1,
        /// <summary>
        /// Zero alone means supported; each non-zero value names one rejection reason.
        /// </summary>
        SupportedImage = 0,
    }
}
