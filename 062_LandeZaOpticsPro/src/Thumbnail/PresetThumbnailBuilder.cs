/*
 * Creates thumbnails for visual presets. GetThumbnail wraps any object implementing IVisualPreset
 * in a VisualPresetThumbnail that uses the injected thumbnail service. It returns null for other
 * objects, or when construction throws, after logging the exception.
 */
namespace LandeZa.OpticsPro.Thumbnail
{
    using System;
    using System.ComponentModel.Composition;

    using LandeZa.OpticsPro.Interfaces.Presets;
    using LandeZa.OpticsPro.Interfaces.Thumbnail;
    using LandeZa.OpticsPro.Presets;

    using PelveNex.Extensibility;
    using PelveNex.Logger.Extension;

    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class PresetThumbnailBuilder : IThumbnailBuilder
    {
        private readonly IThumbnailService thumbnailService;

        [ImportingConstructor]
        public PresetThumbnailBuilder(IThumbnailService thumbnailService)
        {
            // Checked here so every VisualPresetThumbnail this builder creates gets a service.
            if (thumbnailService == null)
            {
                throw new ArgumentNullException("thumbnailService");
            }
            this.thumbnailService = thumbnailService;
        }

        public Type CompatibilityType
        {
            // Reports the concrete VisualPreset class, while GetThumbnail accepts any
            // IVisualPreset.
            get { return typeof(VisualPreset); }
        }

        public LandeZa.OpticsPro.Interfaces.Thumbnail.IThumbnail GetThumbnail(IHasThumbnail hasThumbnailObject)
        {
            try
            {
                var presetObj = hasThumbnailObject as IVisualPreset;
                if (presetObj != null)
                {
                    return new VisualPresetThumbnail(presetObj, this.thumbnailService);
                }
            }
            catch (Exception ex)
            {
                Log.Helper.Thumbnail().Error(ex, "Could not create IThumbnail item");
            }

            // Reached both for objects that are not presets and after a logged exception.
            return null;
        }
    }
}
