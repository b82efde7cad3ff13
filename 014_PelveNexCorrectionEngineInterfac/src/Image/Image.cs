namespace PelveNex.CorrectionEngine.Interfaces.Image 
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using PelveNex.CorrectionEngine.Interfaces.Color;
    using PelveNex.CorrectionEngine.Interfaces.Engine;
    using PelveNex.CorrectionEngine.Interfaces.Metadata;

    /// <summary>
    /// Value 5 and 6 are skipped, and PixelTypeRGBA is pinned at 7, to match the native numbering.
    /// PixelTypeCount must stay last.
    /// </summary>
    public enum PixelType
    {
        PixelTypeUnknown = 0,
        PixelTypeY,
        PixelTypeYA,
        PixelTypeRGB,
        PixelTypeBGR,
        PixelTypeRGBA = 7,
        PixelTypeBGRA,
        PixelTypeARGB,
        PixelTypeABGR,
        PixelTypeCount
    };

    /// <summary>
    /// Bit-coded sizes masked by PixelSizeMask (0x3FF), where the low nibble is the byte count per
    /// sample. For example 0x22 is 2 bytes and 0x44 is 4.
    /// </summary>
    public enum PixelSize
    {
        PixelSizeUnknown = 0,
        PixelSize8u = 0x11,
        PixelSizeL16s = 0x22,
        PixelSizeB16s = 0x122,
        PixelSizeL16x = 0x322,
        PixelSize32f = 0x44,
        PixelSizeMask = 0x3FF,
    };

    /// <summary>
    /// Numerical FileFormat representations based on MDF_LocalizedFormatName
    /// </summary>
    public enum FileFormat
    {
        /// <summary>
        /// Explicit values mirror the native numbering, so gaps such as 17 to 23 must not be
        /// filled. Several formats share a Description.
        /// </summary>
        [Description("")]
        FileFormatUnknown = -1,
        [Description("JPEG")]
        FileFormatJPEG = 0,
        [Description("TIFF")]
        FileFormatTIFF = 1,
        [Description("TIFF")]
        FileFormatTIFF_RAW = 2,
        [Description("DNG")]
        FileFormatDNG = 3,
        [Description("DNG")]
        FileFormatDNG_RAW = 4,
        [Description("CR2")]
        FileFormatCR2 = 5,
        [Description("CRW")]
        FileFormatCRW = 6,
        [Description("NEF")]
        FileFormatNEF = 7,
        [Description("MRW")]
        FileFormatMRW = 8,
        [Description("ARW")]
        FileFormatARW = 9,
        [Description("RAF")]
        FileFormatRAF = 10,
        [Description("PEF")]
        FileFormatPEF = 11,
        [Description("ORF")]
        FileFormatORF = 12,
        [Description("RW2")]
        FileFormatRW2 = 13,
        [Description("NRW")]
        FileFormatNRW = 14,
        [Description("SRW")]
        FileFormatSRW = 15,
        [Description("DXOBAYER")]
        FileFormatLandeZaBayer = 16,
        [Description("LANDEZA")]
        FileFormatDxODNG = 24,
        [Description("RWL")]
        FileFormatRWL = 25,
    }

    /// <summary>
    /// Wraps a native image. Width and Height are the full size, while the Cropped variants exclude
    /// the crop.
    /// </summary>
    public interface IImage : IDisposable 
    {
        IPixelFormat Format { get;}
        IntPtr NativeImage { get;}
        uint Width { get;}
        uint Height { get;}
        uint WidthCropped { get; }
        uint HeightCropped { get; }
        IExif Exif { get; set; }
        IColorSpace ColorSpace { get;}
        bool Save(string path, FileFormat format, ISaveImageOptions options);
        /// <summary>
        /// This overload also embeds the given preview and thumbnail images in the saved file.
        /// </summary>
        bool Save(IImage preview, IImage thumbnail, String path, FileFormat format, ISaveImageOptions options);
        /// <summary>
        /// Unlike ToBitmapSource, the wrapped variant presumably shares the native buffer, so the
        /// image must outlive the BitmapSource.
        /// </summary>
        BitmapSource ToWrappedBitmapSource();

        /// <summary>
        /// Gets the color at the (x,y) position in image coordinates.
        /// Position is in full resolution.
        /// </summary>
        /// <param name="x">[in] x position.</param>
        /// <param name="y">[in] y position.</param>
        /// <param name="targetColorSpace">[in] Color space where we want to see the result. If set to unknown, we convert to output RGB.</param>
        /// <param name="color">[out] The resulting color.</param>
        /// <returns>True if the operation succeded, false if an error occurs....</returns>
        bool GetColorAtPoint(uint x, uint y, IColorSpace targetColorSpace, out PelveNex.Color color);
        /// <summary>
        /// Gets the color at the (x,y) position in image coordinates.
        /// Position is in full resolution.
        /// </summary>
        /// <param name="x">[in] x position.</param>
        /// <param name="y">[in] y position.</param>
        /// <param name="radius">[in] Radius of the circle used to compute the average color (0 means one pixel).</param>
        /// <param name="targetColorSpace">[in] Color space where we want to see the result. If set to unknown, we convert to output RGB.</param>
        /// <param name="color">[out] The resulting color.</param>
        /// <param name="nbPickedPixels">[out] The number of pixel read, used to gives average color.</param>
        /// <returns>True if the operation succeded, false if an error occurs....</returns>
        bool GetColorAtPoint(uint x, uint y, uint radius, IColorSpace targetColorSpace, out PelveNex.Color color, out uint nbPickedPixels);

        BitmapSource ToBitmapSource();

        BitmapSource ToBitmapSource(Rect subRegion);

        BitmapSource ToBitmapSource(PixelFormat pixelFormat);

        BitmapSource ToBitmapSource(Rect subRegion, PixelFormat pixelFormat);
    }

    /// <summary>
    /// Square tile of side SideSize at PositionInFullImage. ContentId changes when the content
    /// changes.
    /// </summary>
    public interface IImagePatch
    {
        System.Drawing.Point PositionInFullImage { get; } 
        bool IsValid { get; }
        int SideSize { get; }
        long ContentId { get; }

        bool CopyToPixelData(IPixelData pixelData);
    }

    public interface IPixelFormat
    {
        PixelType Type { get;}
        PixelSize Size { get;}
        bool IsPlanar { get;}
        bool PixelTypeIsValid { get;}
        bool PixelSizeIsValid { get;}
        uint ChannelCount { get;}
        uint SampleSize { get;}
    }
    
    public interface ISaveImageOptions
    {
        bool TIFFForce8bits { get; set; }
        bool TIFFCompression { get; set; }
        uint JPEGQuality { get; set; }
        bool SaveExif { get; set; }
        bool SaveColorSpace { get; set; }
    }
}
