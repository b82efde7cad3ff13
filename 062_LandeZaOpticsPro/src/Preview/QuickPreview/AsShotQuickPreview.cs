/*
 * Builds an uncorrected quick preview of a file-backed item by rendering it once through the
 * correction engine. The constructor records the full pixel size from metadata and the cache URI.
 * ProcessPreview loads either the embedded screennail or the cached full image, picks a
 * power-of-two scale and runs a ScreenNail target with the default filter on an AgentRunner. It
 * then stores the output in Image and raises ImageUpdated. Dispose may run on another thread; it
 * shares agentRunnerLock, isDisposing and processingEvent with ProcessPreview so it can cancel a
 * running render and wait for it before freeing the image and the cache entry.
 */
using System;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Preview;
using LandeZa.OpticsPro.Preview;
using PelveNex.CorrectionEngine.Collection;
using PelveNex.CorrectionEngine.Engine;
using PelveNex.CorrectionEngine.Filter;
using PelveNex.CorrectionEngine.Image;
using PelveNex.CorrectionEngine.Interfaces.Agent;
using PelveNex.CorrectionEngine.Interfaces.Image;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.Logger.Extension;
using PelveNex.Uri;
using Solvanex.Preview.Interfaces.Caches;
using PelveNex.Interfaces;

namespace LandeZa.OpticsPro.Preview.QuickPreview
{
    using Services = PelveNex.Extensibility.Services;
    public class AsShotQuickPreview : IQuickPreview, IQuickPreviewGenerator, IDisposable
    {
        /// <summary>
        /// Both bounds are passed to GetOptimalScale when choosing the render scale exponent.
        /// </summary>
        private const double MaxPreviewDimension = 1024d;
        private const uint MinRequestedScale = 2u;

        private readonly string sourceImagePath;
        private readonly IDopUri sourceImageUri;
        /// <summary>
        /// Set only when the image came from ImagesCache, and Dispose releases the cache entry only
        /// in that case.
        /// </summary>
        private ICachedImage cachedSourceImage;

        private AgentRunner screenNailRunner;
        /// <summary>
        /// Signalled when a run ends. Dispose waits on it after cancelling, so the image is not
        /// freed while the runner is still working.
        /// </summary>
        private System.Threading.ManualResetEvent processingEvent;
        private bool isDisposing;
        private readonly object agentRunnerLock = new object();
        private static readonly IFilter AsShotFilter = new DefaultFilter();

        private static readonly ICorrectionSettingsService CorrectionSettignsService = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetService<ICorrectionSettingsService>();
        private static readonly IPreviewImagesCache ImagesCache = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IPreviewImagesCache>();
        private static readonly IIccHelperService IccHelperService = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetService<IIccHelperService>();

        /// <summary>
        /// Throws when the item has no file source or its metadata lacks a width or height; the
        /// factory catches and logs this.
        /// </summary>
        public AsShotQuickPreview(IDopItem sourceItem)
        {
            if (sourceItem == null) throw new ArgumentNullException(nameof(sourceItem));

            var sourceDopImage = sourceItem.Source as IDopFileSource;
            if (sourceDopImage == null) throw new ArgumentException("invalid source");
            if (!sourceDopImage.Metadata.Width.HasValue || !sourceDopImage.Metadata.Height.HasValue) throw new ArgumentException("invalid metadata");

            FullSize = new System.Drawing.Size((int)sourceDopImage.Metadata.Width.Value, (int)sourceDopImage.Metadata.Height.Value);

            sourceImagePath = sourceDopImage.FullPath;
            sourceImageUri = new DopUri(ImagesCache.Scheme, sourceImagePath);
        }

        public event Action<IQuickPreview> ImageUpdated;

        public IImage Image { get; private set; }
        public float ImageScale { get; private set; }
        public System.Drawing.Size FullSize { get; private set; }

        public void Dispose()
        {
            // Set before taking the lock, so ProcessPreview, which checks it under the same lock,
            // will not start a new runner once disposal has begun.
            isDisposing = true;
            lock (agentRunnerLock)
            {
                if (screenNailRunner != null)
                {
                    screenNailRunner.Cancel();
                    processingEvent.WaitOne();
                }
            }

            if (IsImageProcessed)
            {
                Image.Dispose();
                Image = null;
            }

            if (cachedSourceImage != null)
            {
                ImagesCache.ReleaseImage(sourceImageUri);
                cachedSourceImage = null;
            }
        }

        public void ProcessPreview()
        {
            // A preview renders at most once; later calls return as soon as Image is set.
            if (IsImageProcessed)
                return;

            IImage sourceImage = null;
            uint scale = 0;

            // Get screennail from file
            if (Properties.Settings.Default.UseScreennailInQuickPreview)
            {
                try
                {
                    // Any failure reading the embedded preview leaves sourceImage null, and the
                    // code falls through to the full image from the cache.
                    sourceImage = ImageIO.Instance.LoadPreviewImage(sourceImagePath, FileFormat.FileFormatUnknown, LoadImageOptions.Default);
                }
                catch { /* ignore */ }
            }

            try
            {
                if (sourceImage == null)
                {
                    cachedSourceImage = ImagesCache.GetImage(sourceImageUri);
                    sourceImage = cachedSourceImage.Image;
                    // On the full-image path the output is downscaled by 2^scale, so ImageScale is
                    // exactly that factor.
                    scale = EngineScalesHelper.Instance.GetOptimalScale(FullSize, MinRequestedScale, MaxPreviewDimension);
                    ImageScale = (float)Math.Pow(2, scale);
                }
                else
                {
                    scale = EngineScalesHelper.Instance.GetOptimalScale(new System.Drawing.Size((int)sourceImage.WidthCropped, (int)sourceImage.HeightCropped), MinRequestedScale, MaxPreviewDimension);
                    // On the screennail path the factor also covers the screennail's own
                    // reduction. For example, full width 6000, screennail width 1500 and scale 1
                    // give 6000 / 1500 * 2 = 8.
                    ImageScale = FullSize.Width / (float)sourceImage.WidthCropped * (float)Math.Pow(2, scale);
                }
            }
            catch (Exception ex)
            {
                Log.Helper.Preview().Error(ex, "Unable to load image for AsShot quick preview");
            }

            var sourceImageIsValid = sourceImage != null;

            // When both sources fail, no image is produced and ImageUpdated is not raised.
            if (!sourceImageIsValid)
                return;

            var parameters = new Dictionary();

            // The parameter dictionary starts empty and is passed to the ScreenNail target after
            // the display ICC is applied to the settings obtained through it.
            var correctionSettings = CorrectionSettignsService.GetParameters(parameters);

            IccHelperService.ApplyDisplayIcc(correctionSettings);

            using (var agent = new Agent(sourceImage))
            using (var target = agent.AddTarget("ScreenNail", TargetMode.OutputLastModule, parameters, AsShotFilter))
            {
                try
                {
                    lock (agentRunnerLock)
                    {
                        // Disposal has already started, so no runner is created, and the outer
                        // finally block still removes the target.
                        if (isDisposing)
                            return;

                        processingEvent = new System.Threading.ManualResetEvent(false);
                        screenNailRunner = new AgentRunner();
                        screenNailRunner.ScheduleProcess(target, scale);
                    }

                    try
                    {
                        screenNailRunner.Run();
                    }
                    finally
                    {
                        // This must be set before taking the lock, because Dispose holds
                        // agentRunnerLock while waiting on this event; waiting for the lock first
                        // would deadlock.
                        processingEvent.Set();
                        lock (agentRunnerLock)
                        {
                            screenNailRunner.Dispose();
                            screenNailRunner = null;
                        }
                    }

                    // If Dispose began during the run, the output is not fetched and no event is
                    // raised.
                    if (!isDisposing)
                    {
                        Image = target.GetOutputImage(scale);
                        RaiseImageUpdated();
                    }
                }
                finally
                {
                    // Detaches the target whether the run finished, threw or was skipped because
                    // of disposal.
                    agent.RemoveTarget(target);
                }
            }
        }

        private bool IsImageProcessed => Image != null;

        private void RaiseImageUpdated() => ImageUpdated?.Invoke(this);
    }
}
