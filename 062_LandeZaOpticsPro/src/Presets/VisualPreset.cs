/*
 * Pairs one item with one preset to give a view of how the item would look under that preset. The
 * constructor combines the item's settings with the preset's correction settings into a
 * ValidatedSettings that uses the WhenApplyingPreset validators. The settings hash and the
 * corrected bitmap both come from that one object. Dispose releases it.
 */
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using PostSharp.Patterns.Contracts;

using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Presets;
using LandeZa.OpticsPro.Interfaces.Thumbnail;

using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace LandeZa.OpticsPro.Presets
{
    /// <summary>
    /// Implementation of <see cref="IVisualPreset"/> interface.
    /// This represents a possible view for a particular image under specific preset
    /// </summary>
    internal class VisualPreset : IVisualPreset
    {
        #region Fields
        
        private readonly IThumbnailService thumbnailService;
        private readonly ICorrectedPreviewProvider previewProvider;

        private readonly IDopSource source;
        private readonly IPreset preset;

        private readonly IDopItem dopItem;

        /// <summary>
        /// Built once in the constructor, owned by this instance and disposed in Dispose.
        /// </summary>
        private readonly ValidatedSettings validatedSettings;

        #endregion

        public VisualPreset([NotNull] ICorrectionSettingsService correctionSettingsService, [NotNull] IThumbnailService thumbnailService, [NotNull] ICorrectedPreviewProvider previewProvider, [NotNull] IDopItem dopItem, [NotNull] IPreset preset)
        {
            this.dopItem = dopItem;
            this.source = dopItem.Source;
            this.preset = preset;

            this.previewProvider = previewProvider;
            this.thumbnailService = thumbnailService;

            // The correction settings service is used only here and is not stored.
            this.validatedSettings = new ValidatedSettings(dopItem, new CorrectionSettings(dopItem.Settings, preset.CorrectionSettings), correctionSettingsService, ValidatorCompatibility.WhenApplyingPreset);
        }

        #region IVisualPreset Members
        /// <summary>
        /// Computed again from the validated settings on every read; nothing is cached here.
        /// </summary>
        public long CorrectionSettingsHash
        {
            get
            {
                return validatedSettings.ComputeHash();
            }
        }

        public IDopSource DopSource
        {
            get { return this.source; }
        }

        public string ItemName
        {
            get
            {
                return this.dopItem.Name;
            }
        }

        public IPreset Preset
        {
            get { return this.preset; }
        }

        /// <summary>
        /// Uses the storage file name without extension when DisplayName is null or empty; for
        /// example, a StoragePath ending in Warm.preset gives Warm.
        /// </summary>
        public string PresetName
        {
            get
            {
                return string.IsNullOrEmpty(this.preset.DisplayName) ?
                    Path.GetFileNameWithoutExtension(this.preset.StoragePath)
                    : this.preset.DisplayName;
            }
        }

        /// <summary>
        /// The preview provider renders with the validated settings, not with the item's own
        /// settings.
        /// </summary>
        public BitmapSource ProcessBitmap(System.Windows.Media.PixelFormat pixelFormat)
        {
            return this.previewProvider.GetCorrectedBitmap(this.validatedSettings, pixelFormat);
        }

        #endregion

        #region IHasThumbnail Members

        /// <summary>
        /// Passes this visual preset itself to the thumbnail service rather than the item or the
        /// preset.
        /// </summary>
        public IThumbnail GetThumbnail()
        {
            return this.thumbnailService.GetThumbnail(this);
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            this.validatedSettings.Dispose();
        }

        #endregion
    }
}
