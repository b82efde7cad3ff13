/*
 * Keeps one preset's preview image and load status for binding. The constructor either takes a
 * bitmap from the shared cache or subscribes to the preset's thumbnail, and OnThumbnailChanged
 * then copies each loaded bitmap into Bitmap and back into the cache. The cache is shared with
 * other instances, so a bitmap stored here serves the next view model of the same preset while the
 * preset's settings hash is unchanged. Cleanup drops the thumbnail subscriptions.
 */
using System.Windows.Media.Imaging;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Presets;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using PelveNex.ViewModel;

namespace LandeZa.OpticsPro.UI.VisualPresets
{
    /// <summary>
    /// One preset of the visual presets view: the item's image with the preset applied. A bitmap
    /// cached for the same settings is shown at once; otherwise the item's own thumbnail is shown
    /// until the preset's corrected thumbnail is loaded, which then goes into the cache.
    /// </summary>
    public class VisualPresetViewModel : ViewModelBase
    {
        private readonly IVisualPresetsCache visualPresetsCache;
        private readonly IVisualPreset visualPreset;
        private IThumbnail thumbnail;
        private BitmapSource bitmap;
        private ThumbnailStatus thumbnailStatus;

        public VisualPresetViewModel(IVisualPresetsCache visualPresetsCache, IThumbnailService thumbnailService, IVisualPreset visualPreset, IThumbnail itemThumbnail, ImageRotation rotation)
        {
            this.visualPresetsCache = visualPresetsCache;
            this.visualPreset = visualPreset;
            Rotation = rotation;

            ICachedVisualPresetBitmap cached;
            // A cached entry counts only when its hash equals the preset's current settings hash;
            // a stale entry is ignored here and overwritten once the new thumbnail loads.
            if (visualPresetsCache.TryGetItem(visualPreset, out cached) && cached.Hash == visualPreset.CorrectionSettingsHash)
            {
                bitmap = cached.Bitmap;
                thumbnailStatus = ThumbnailStatus.Loaded;
                // On a cache hit no thumbnail is fetched or subscribed, so thumbnail stays null
                // and Cleanup has nothing to detach.
                return;
            }

            bitmap = itemThumbnail != null ? itemThumbnail.ThumbnailBitmap : null;
            thumbnailStatus = ThumbnailStatus.Loading;
            thumbnail = thumbnailService.GetThumbnail(visualPreset);
            // Both events go to one handler, which reads status and bitmap afresh each time, so
            // the order they fire in does not matter.
            thumbnail.BitmapChanged += OnThumbnailChanged;
            thumbnail.BitmapStatusChanged += OnThumbnailChanged;
            // A thumbnail that is not yet loaded is asked to refresh and reports back through the
            // events; one in any other state may already have settled, so the handler runs once
            // now to pick up that state.
            if (thumbnail.Status == ThumbnailStatus.NotLoaded)
            {
                thumbnail.RequestThumbnailRefresh();
            }
            else
            {
                OnThumbnailChanged(thumbnail);
            }
        }

        public IPreset Preset
        {
            get { return visualPreset.Preset; }
        }

        /// <summary>Grouping key of the view.</summary>
        public string Category
        {
            get { return visualPreset.Preset.Category; }
        }

        public string Name
        {
            get { return visualPreset.PresetName; }
        }

        public ImageRotation Rotation { get; private set; }

        public BitmapSource Bitmap
        {
            get { return bitmap; }
            private set { Set(() => Bitmap, ref bitmap, value); }
        }

        public ThumbnailStatus ThumbnailStatus
        {
            get { return thumbnailStatus; }
            private set { Set(() => ThumbnailStatus, ref thumbnailStatus, value); }
        }

        public override void Cleanup()
        {
            if (thumbnail != null)
            {
                thumbnail.BitmapChanged -= OnThumbnailChanged;
                thumbnail.BitmapStatusChanged -= OnThumbnailChanged;
                // Clearing the field makes a second Cleanup call skip the unsubscribing.
                thumbnail = null;
            }
            base.Cleanup();
        }

        private void OnThumbnailChanged(IThumbnail changedThumbnail)
        {
            ThumbnailStatus status = changedThumbnail.Status;
            // A Loaded thumbnail without a bitmap keeps the image already shown, but the status
            // below still becomes Loaded.
            if (status == ThumbnailStatus.Loaded && changedThumbnail.ThumbnailBitmap != null)
            {
                Bitmap = changedThumbnail.ThumbnailBitmap;
                visualPresetsCache.SetItem(visualPreset, new CachedVisualPresetBitmap(changedThumbnail.ThumbnailBitmap, visualPreset.CorrectionSettingsHash));
            }
            // NotLoaded means a refresh is pending: shown as Loading until the thumbnail settles.
            ThumbnailStatus = status == ThumbnailStatus.NotLoaded ? ThumbnailStatus.Loading : status;
        }
    }
}
