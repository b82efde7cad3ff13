/*
 * Shared module over image metadata: one query tests a read-only metadata view for GPS data, and
 * the other fills a writable metadata target from EXIF, returning a success flag.
 */
namespace LandeZa.OpticsPro.Interfaces.Helpers {
    using LandeZa.OpticsPro.Interfaces.Metadata;
    using PelveNex.CorrectionEngine.Interfaces.Metadata;
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    [ExportModuleType]
    public interface IMetadataHelper : ISharedModule {
        bool HasGpsInfo(IDOPMetadata metadata);
        bool LoadFromExif(IDOPMetadataSetter metadata, IExif exif);
    }
}
