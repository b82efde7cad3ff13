/*
 * Produces a corrected, frozen bitmap for a preview source by driving one preview target
 * synchronously. The constructor gets a preview from the service and creates a single target bound
 * to a private settings object. GetCorrectedBitmap copies the caller's settings into that object,
 * subscribes to TargetProcessed only while RequestProcess runs, and returns the image the handler
 * converted. A lock serializes these requests with Dispose, which releases the target, the preview
 * and, when it is disposable, the source.
 */
namespace LandeZa.OpticsPro.Thumbnail
{
    using System;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using Solvanex.Preview.Interfaces;

    using LandeZa.OpticsPro.CorrectionEngine.Settings;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Preview;
    using LandeZa.OpticsPro.Interfaces.Thumbnail;

    using PelveNex.CorrectionEngine.Interfaces.Agent;
    using PelveNex.CorrectionEngine.Interfaces.Engine;
    using PelveNex.CorrectionEngine.Interfaces.Image;
    using PelveNex.Logger.Extension;
    using IPreview = Solvanex.Preview.Interfaces.IPreview;
    using ITarget = Solvanex.Preview.Interfaces.ITarget;
    using TargetProcessedHandler = Solvanex.Preview.Interfaces.TargetProcessedHandler;

    /// <summary>
    /// Thumbnail correction provider for parametrized image thumbnail.
    /// </summary>
    internal class CorrectedPreviewProvider : ICorrectedPreviewProvider, IDisposable
    {
        /// <summary>
        /// Keeps one request's settings from being overwritten by another, and keeps disposal from
        /// running in the middle of a request.
        /// </summary>
        private readonly object syncLock = new object();
        
        private readonly Solvanex.Preview.Interfaces.IPreviewService previewService;
        private readonly IPreviewSource previewSource;
        private readonly TargetMode mode;
        private readonly int priority;
        private readonly ICorrectionFilter correctionFilter;
        private readonly ITargetRequest targetRequest;

        private readonly IPreview preview;
        private readonly ITarget target;
        /// <summary>
        /// The same instance is passed to CreateTarget, so the target sees what
        /// ApplyCorrectionSettings writes. It is refilled on each request and never replaced.
        /// </summary>
        private ICorrectionSettings correctionSettings;

        internal CorrectedPreviewProvider(Solvanex.Preview.Interfaces.IPreviewService previewService, IPreviewSource previewSource, TargetMode mode, int priority, ICorrectionFilter correctionFilter, ITargetRequest targetRequest)
        {
            if (previewService == null)
            {
                throw new ArgumentNullException("previewService");
            }
            if (previewSource == null)
            {
                throw new ArgumentNullException("previewSource");
            }
            // Rejects integers cast to TargetMode that match no declared member; priority is not
            // checked.
            if (!Enum.IsDefined(typeof(TargetMode), mode))
            {
                throw new ArgumentException("mode");
            }
            if (correctionFilter == null)
            {
                throw new ArgumentNullException("correctionFilter");
            }
            if (targetRequest == null)
            {
                throw new ArgumentNullException("targetRequest");
            }

            this.previewService = previewService;
            this.previewSource = previewSource;
            this.mode = mode;
            this.priority = priority;
            this.correctionFilter = correctionFilter;
            this.targetRequest = targetRequest;

            this.correctionSettings = new CorrectionSettings();

            // The preview and target are created once here and reused by every request.
            this.preview = this.previewService.GetPreview(this.previewSource);
            this.target = this.preview.CreateTarget(this.correctionSettings, this.mode, this.priority, this.targetRequest, correctionFilter);
        }

        /// <summary>
        /// The target is disposed before the preview it was created from.
        /// </summary>
        public void Dispose()
        {
            lock (this.syncLock)
            {
                this.target.Dispose();
                this.preview.Dispose();
                (this.previewSource as IDisposable)?.Dispose();
            }
        }

        /// <summary>
        /// Returns null when RequestProcess throws, when the handler reports an exception or a
        /// failed conversion, or when TargetProcessed is not raised before RequestProcess returns.
        /// </summary>
        public BitmapSource GetCorrectedBitmap(ICorrectionSettings settings, PixelFormat pixelFormat)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            BitmapSource outputImage = null;

            lock (this.syncLock)
            {
                this.ApplyCorrectionSettings(settings);

                // The lambda captures outputImage, so the handler's assignment becomes this
                // method's result.
                TargetProcessedHandler handler = (scale, region, image, exception) => { outputImage = this.GetOutputImage(image, pixelFormat, exception); };

                this.target.TargetProcessed += handler;
                try
                {
                    // A default CancellationToken can never be cancelled, so the request runs to
                    // completion.
                    this.target.RequestProcess(new System.Threading.CancellationToken());
                }
                catch (Exception ex)
                {
                    Log.Helper.Thumbnail().Error(ex, "Error while processing thumbnail");
                    return null;
                }
                finally
                {
                    // Removed in finally, which also runs on the early return, so later requests
                    // never call this handler.
                    this.target.TargetProcessed -= handler;
                }
            }

            return outputImage;
        }

        /// <summary>
        /// Clearing first drops keys missing from the new settings. Example: a previous {A, B}
        /// followed by new {A} leaves only {A}.
        /// </summary>
        private void ApplyCorrectionSettings(ICorrectionSettings settings)
        {
            this.correctionSettings.Clear();
            foreach (var key in settings.Keys)
            {
                this.correctionSettings[key] = settings[key];
            }
        }

        /// <summary>
        /// Returns null when the engine reported an exception or the conversion threw.
        /// </summary>
        private BitmapSource GetOutputImage(IImage image, PixelFormat pixelFormat, Exception exception)
        {
            BitmapSource bitmapOutput = null;
            if (exception == null)
            {
                try
                {
                    bitmapOutput = image.ToBitmapSource(pixelFormat);
                    // Freezing makes the bitmap read-only and usable from threads other than the
                    // one that created it.
                    bitmapOutput.Freeze();
                }
                catch (Exception ex)
                {
                    Log.Helper.Thumbnail().Error(ex, "error while processing thumbnail");
                }
            }
            return bitmapOutput;
        }
    }
}
