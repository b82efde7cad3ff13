/*
 * Names of IFileOutputSettings properties, passed by its PropertyChanged event to identify the
 * changed setting. RawSuffix, OverwriteOutputFile, UseUniqueNaming and Watermark have no entry
 * here, and the IccProfile property has two entries, ImageIccProfile and IccProfile.
 */
namespace LandeZa.OpticsPro.Interfaces.OutputSettings {
    public enum FileOutputSettingsPropertyName {
        Id,
        OutputName,
        CanDisable,
        Enabled,
        DestinationFolder,
        DestinationIsOriginalFolder,
        Suffix,
        RgbSuffix,
        SuffixForSnaphot,
        UseRawOrRgbSuffix,
        UseVirtualCopySuffix,
        AllowResampling,
        FormatType,
        CustomResolution,
        OutputSizeUnit,
        InterpolationType,
        OutputWidth,
        OutputHeight,
        MaximumWidth,
        MinimumWidth,
        ResolutionUnit,
        ImageIccProfile,
        IccProfile,
        CustomIccProfile,
        JpegQuality,
        TiffQuality,
        TiffCompression,
        Tiff8Bits,
        SavedExifFields,
        FullOutputPath,
        Sharpness
    }
}
