namespace LandeZa.OpticsPro.Interfaces.Metadata {
    using PelveNex.CorrectionEngine.Interfaces.Metadata;
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    /// <summary>
    /// Service that loads metadata into a source and rebuilds EXIF from metadata.
    /// </summary>
    [ExportModuleType]
    public interface IMetadataLoader: IService {
        void Load(IDopFileSource singleSource);
        /// <summary>Rebuild an Exif from a Metadata</summary>
        /// <param name="metadata"></param>
        /// <returns>Exif object rebuilt from the Metadata</returns>
        IExif BuildExifFromMetadata(IDOPMetadata metadata);

        void UpdateFocalAmbiguity(IDopSingleSource singleSource);
        void UpdateFocusAmbiguity(IDopSingleSource singleSource, IExif exif);
    }
}
