namespace LandeZa.OpticsPro.Caching
{
    using System;
    using System.IO;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Cache;
    using PelveNex.CorrectionEngine.Collection;
    using PelveNex.CorrectionEngine.Engine;
    using PelveNex.CorrectionEngine.Filter;
    using PelveNex.CorrectionEngine.Image;
    using PelveNex.CorrectionEngine.Interfaces.Agent;
    using PelveNex.CorrectionEngine.Interfaces.Image;
    using PelveNex.CorrectionEngine.Settings.Interfaces;
    using PelveNex.Extensibility;
    using PelveNex.Logger.Extension;

    using Services = PelveNex.Extensibility.Services;

    /// <summary>
    /// Cached item of the CorrectedPreviewCache: the corrected preview of an image at a reduced
    /// scale (2^Scale), kept as an engine image. It is stored in sRGB; in memory it is converted to
    /// the display profile, which the quick preview waits for.
    /// </summary>
    public class CachedPreview : CachedCorrectedImageBase, IPreviewCachedImage
    {
        /// <summary>
        /// The engine correction that converts to the output (here display) profile.
        /// </summary>
        private const string IccCorrectionName = "ICC";

        private IImage bitmap;

        public CachedPreview(string path, ulong cachedImageMemorySize, ulong cachedImageFileSize, ulong sourceSize, Guid sourceId, DateTime sourceModificationDate, long settingsHash, ImageRotation rotation, string cafId)
            : base(path, cachedImageMemorySize, cachedImageFileSize, sourceSize, sourceId, sourceModificationDate, settingsHash, rotation, cafId)
        {
        }

        public IImage Bitmap
        {
            get
            {
                lock (ImageLock)
                {
                    return this.bitmap;
                }
            }

            set
            {
                lock (ImageLock)
                {
                    this.bitmap = value;
                    if (this.bitmap != null)
                    {
                        // Three 8-bit channels per pixel, e.g. 1920x1280 gives 7,372,800 bytes.
                        this.CachedImageMemorySize = (ulong)this.bitmap.Width * this.bitmap.Height * 3UL;
                    }
                }
            }
        }

        public uint Scale { get; set; }

        public System.Drawing.Size CachedImageSize { get; set; }

        protected internal override bool IsImageLoaded
        {
            get { return this.Bitmap != null; }
        }

        /// <summary>
        /// Loads the preview from its file when it is not in memory, then converts it to the
        /// display profile; a missing or unreadable file leaves Bitmap null.
        /// </summary>
        public override void LoadBitmap()
        {
            lock (ImageLock)
            {
                if (this.bitmap != null || string.IsNullOrEmpty(this.Path) || !File.Exists(this.Path))
                {
                    return;
                }

                try
                {
                    IImage image;
                    lock (ImageIO.Instance)
                    {
                        image = ImageIO.Instance.LoadFullImage(this.Path, FileFormat.FileFormatJPEG, LoadImageOptions.Default);
                    }

                    this.Bitmap = image;
                    this.IsIccApplied = false;
                }
                catch (Exception ex)
                {
                    Log.Helper.Caching().Warn(ex, "Unable to load preview for image: '{0}'", this.Path);
                    return;
                }
            }

            this.ApplyDisplayIcc();
        }

        /// <summary>
        /// Runs the preview through the engine's profile conversion only, with the display profile
        /// as output profile; the image given by the cache feeder is left to its owner.
        /// </summary>
        protected override void DoApplyDisplayIcc()
        {
            var correctionSettingsService = Services.Helper.ServiceLocator().GetService<ICorrectionSettingsService>();
            var parameters = new Dictionary();
            IccService.ApplyDisplayIcc(correctionSettingsService.GetParameters(parameters));

            using (var agent = new Agent(this.Bitmap))
            using (var target = agent.AddTarget("DisplayIcc", TargetMode.OutputLastModule, parameters, new SimpleCorrectionFilter(IccCorrectionName)))
            using (var runner = new AgentRunner())
            {
                runner.ScheduleProcess(target, 0u);
                runner.Run();
                this.Bitmap = target.GetOutputImage(0u);
            }
        }
    }
}
