namespace LandeZa.OpticsPro.Caching
{
    using System;
    using System.Windows.Media;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Cache;
    using LandeZa.OpticsPro.Interfaces.OutputSettings;
    using PelveNex.CorrectionEngine.Settings.Interfaces;
    using PelveNex.Extensibility;
    using PelveNex.Helpers;
    using PelveNex.Logger.Extension;

    using Services = PelveNex.Extensibility.Services;

    /// <summary>
    /// Base of the cached corrected images (thumbnails and previews): what the image was made from
    /// (source size, date, id, module and settings hash), where its file is, and whether the display
    /// profile has been applied to the image held in memory. Images are stored in sRGB; the display
    /// profile is applied once they are in memory (ApplyDisplayIcc).
    /// </summary>
    public abstract class CachedCorrectedImageBase : ICachedCorrectedImage
    {
        private static readonly object ColorContextLock = new object();
        private static ColorContext colorContext;
        private static bool colorContextCreated;

        protected CachedCorrectedImageBase(string path, ulong cachedImageMemorySize, ulong cachedImageFileSize, ulong sourceSize, Guid sourceId, DateTime sourceModificationDate, long settingsHash, ImageRotation rotation, string cafId)
        {
            this.ImageLock = new object();
            this.Path = path;
            this.CachedImageMemorySize = cachedImageMemorySize;
            this.CachedImageFileSize = cachedImageFileSize;
            this.SourceSize = sourceSize;
            this.SourceId = sourceId;
            this.SourceModificationDate = sourceModificationDate;
            this.SettingsHash = settingsHash;
            this.Rotation = rotation;
            this.CafId = cafId;
            this.CurrentIcc = ImageIccProfile.sRGB;
        }

        /// <summary>
        /// The display profile service, which converts the cached images for the screen.
        /// </summary>
        public static IIccHelperService IccService
        {
            get { return Services.Helper.ServiceLocator().GetService<IIccHelperService>(); }
        }

        /// <summary>
        /// Colour context of the stored images (sRGB), the source of the display profile
        /// conversion; null where it cannot be created, and then no conversion is done.
        /// </summary>
        public static ColorContext ColorContext
        {
            get
            {
                lock (ColorContextLock)
                {
                    if (!colorContextCreated)
                    {
                        colorContextCreated = true;
                        try
                        {
                            colorContext = new ColorContext(PixelFormats.Bgr24);
                        }
                        catch (Exception ex)
                        {
                            Log.Helper.Caching().Warn(ex, "Unable to create the sRGB colour context of the cached images");
                        }
                    }

                    return colorContext;
                }
            }
        }

        /// <summary>
        /// Held while the image is read, replaced or converted.
        /// </summary>
        public object ImageLock { get; private set; }

        public string Path { get; internal set; }

        public ulong CachedImageMemorySize { get; protected set; }

        public ulong CachedImageFileSize { get; set; }

        public ulong SourceSize { get; private set; }

        public Guid SourceId { get; private set; }

        public DateTime SourceModificationDate { get; private set; }

        public long SettingsHash { get; private set; }

        public ImageRotation Rotation { get; set; }

        public string CafId { get; private set; }

        public bool IsIccApplied { get; set; }

        public ImageIccProfile CurrentIcc { get; set; }

        /// <summary>
        /// Whether the image is in memory (not only in its file).
        /// </summary>
        protected internal abstract bool IsImageLoaded { get; }

        /// <summary>
        /// Hash of the settings an image is made from. With validate, the settings are first run
        /// through the preview validators for the item (as the preview renders them), so an image
        /// made from validated settings matches the item's own settings.
        /// </summary>
        public static long GetSettingsHash(ICorrectionSettings settings, IDopItem item, bool validate)
        {
            if (settings == null)
            {
                return 0L;
            }

            if (!validate || item == null)
            {
                return settings.ComputeHash();
            }

            var correctionSettingsService = Services.Helper.ServiceLocator().GetService<ICorrectionSettingsService>();
            var validatedSettings = settings.Clone();
            correctionSettingsService.ValidateSettings(correctionSettingsService.GetParameters(validatedSettings), item, ValidatorCompatibility.WhenPreviewProcessingItem);
            return validatedSettings.ComputeHash();
        }

        /// <summary>
        /// Compares source size, date, settings hash and module id; a change in any of them
        /// invalidates the entry.
        /// </summary>
        public bool IsValid(ulong sourceSize, DateTime modificationDate, long settingsHash, string cafId)
        {
            return this.SourceSize == sourceSize
                && this.SourceModificationDate == modificationDate
                && this.SettingsHash == settingsHash
                && StringHelper.AreEqual(this.CafId, cafId);
        }

        /// <summary>
        /// Loads the image from its file at Path.
        /// </summary>
        public abstract void LoadBitmap();

        /// <summary>
        /// Converts the image in memory from sRGB to the current display profile, once.
        /// </summary>
        public void ApplyDisplayIcc()
        {
            lock (this.ImageLock)
            {
                if (this.IsIccApplied || !this.IsImageLoaded)
                {
                    return;
                }

                var iccService = IccService;
                this.DoApplyDisplayIcc();
                this.IsIccApplied = true;
                this.CurrentIcc = iccService.CurrentDisplayIcc;
            }
        }

        protected abstract void DoApplyDisplayIcc();
    }
}
