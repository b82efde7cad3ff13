/*
 * Owner of a metadata view that can reset the view to empty and raises MetadataChanged, passing
 * the metadata to handlers.
 */
namespace LandeZa.OpticsPro.Interfaces.Metadata {
    public delegate void MetadataChangedHandler(IDOPMetadata metadata);
    public interface IDopMetadataHolder {
        event MetadataChangedHandler MetadataChanged;

        IDOPMetadata Metadata { get; }

        void SetEmptyMetadata();
    }
}
