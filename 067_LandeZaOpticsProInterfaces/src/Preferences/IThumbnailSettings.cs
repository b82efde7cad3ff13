/*
 * Saved preferences holding a PrefsShowThumbnail value for each thumbnail element: name, state,
 * YNP, stars, module and delete. Save and Reload come from ISettings, and the module is shared.
 */
namespace LandeZa.OpticsPro.Interfaces.Preferences {
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    [ExportModuleType]
    public interface IThumbnailSettings: ISettings, ISharedModule {
        PrefsShowThumbnail PrefsShowThumbnailName { get; set; }
        PrefsShowThumbnail PrefsShowThumbnailState { get; set; }
        PrefsShowThumbnail PrefsShowThumbnailYNP { get; set; }
        PrefsShowThumbnail PrefsShowThumbnailStars { get; set; }
        PrefsShowThumbnail PrefsShowThumbnailLandezaModule { get; set; }
        PrefsShowThumbnail PrefsShowThumbnailDelete { get; set; }
    }
}
