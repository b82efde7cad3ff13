/*
 * One output configuration: name and enable state, a destination folder or the original folder,
 * file suffixes, format, resolution and resizing, colour profile, JPEG or TIFF quality, kept EXIF
 * fields, sharpness and watermark. It is cloneable, and PropertyChanged names the changed setting
 * with a FileOutputSettingsPropertyName value.
 */
namespace LandeZa.OpticsPro.Interfaces.OutputSettings {
    using System;

    public interface IFileOutputSettings  : ICloneable {
        /// <summary>
        /// Identifies the Output group
        /// </summary>
        Guid Id { get; set; }

        string OutputName { get; set; }
        bool CanDisable { get; set; }
        bool Enabled { get; set; }
        string DestinationFolder { get; set; }
        bool DestinationIsOriginalFolder { get; set; }
        string Suffix { get; set; }
        string RawSuffix { get; set; }
        string RgbSuffix { get; set; }
        string SuffixForSnaphot { get; set; }
        bool UseRawOrRgbSuffix { get; set; }
        bool OverwriteOutputFile { get; set; }
        bool UseUniqueNaming { get; set; }
        bool UseVirtualCopySuffix { get; set; }

        #region ResolutionSettings:

        bool AllowResampling { get; set; }
        OutputFormatType FormatType { get; set; }
        int CustomResolution { get; set; }
        ImageSizeUnit OutputSizeUnit { get; set; }
        ImageInterpolation InterpolationType { get; set; }
        int OutputWidth { get; set; }
        int OutputHeight { get; set; }
        /// <summary>
        /// MaximumWidth and MinimumWidth are read-only bounds, unlike the settable OutputWidth and
        /// OutputHeight.
        /// </summary>
        int MaximumWidth { get; }
        int MinimumWidth { get; }
        ImageResolutionUnit ResolutionUnit { get; set; }
        ImageIccProfile IccProfile { get; set; }
        string CustomIccProfile { get; set; }
        double JpegQuality { get; set; }
        TiffQualityMode TiffQuality { get; set; }
        bool TiffCompression { get; set; }
        bool Tiff8Bits { get; set; }

        #endregion ResolutionSettings:

        /// <summary>
        /// Flag set from ExifFields; AllButColorSpace keeps every field except the colour space.
        /// </summary>
        ExifFields SavedExifFields { get; set; }

        string FullOutputPath { get; set; }

        /// <summary>
        /// Lets a caller test a candidate suffix string and returns whether it is valid.
        /// </summary>
        bool IsValidSuffix(string suffixToValidate);

        event Action<FileOutputSettingsPropertyName> PropertyChanged;

        int Sharpness { get; set; }

        IWatermark Watermark { get; set; }
    }
}
