/*
 * Shared module for item ratings: GetRating returns a nullable Rating so an item can have none,
 * and three separate checks test for a DOP, XMP or EXIF rating.
 */
namespace LandeZa.OpticsPro.Interfaces.Helpers {
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    [ExportModuleType]
    public interface IRatingHelper : ISharedModule {
        Rating? GetRating(IDopItem dopItem);
        bool HasDopRating(IDopItem dopItem);
        bool HasXmpRating(IDopItem dopItem);
        bool HasExifRating(IDopItem dopItem);
    }
}
