/*
 * Wraps a source image in a correction preview target, serves tiled processing requests and
 * projects points between the source and the corrected output. The constructor builds the preview
 * and its one target and hooks target and source events. It then asks for feedback values on a
 * background task. OnFeedbackValuesChanged stores the output size and projection context and sets
 * geometricalDataComputed, which OutputSize and the projection methods wait on. RequestUpdate
 * snaps a region to tiles and queues it. HandleUpdateRequest runs queued requests against the
 * target under a lock on the preview, which UpdateGeometricalData and Dispose also take, and
 * reports results through each request's handler.
 */
namespace Solvanex.Preview.Viewer
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Metadata;
    using LandeZa.OpticsPro.Interfaces.Preview;

    using PelveNex.CorrectionEngine.Interfaces.Agent;
    using PelveNex.CorrectionEngine.Interfaces.Engine;
    using PelveNex.CorrectionEngine.Interfaces.Exceptions;
    using PelveNex.CorrectionEngine.Interfaces.Image;
    using PelveNex.CorrectionEngine.Metadata;
    using PelveNex.CorrectionEngine.Settings.Interfaces;
    using PelveNex.Interfaces;
    using PelveNex.Logger.Extension;
    using PelveNex.Threading;
    using PelveNex.UI;
    using PelveNex.UI.Projection;

    using Solvanex.Preview.Interfaces;
    using Solvanex.Preview.Interfaces.Factories;
    using Solvanex.UI;
    using Solvanex.Viewer;
    using Solvanex.Viewer.Interfaces.Helpers;
    using Solvanex.Viewer.Interfaces.Image;
    using Solvanex.Viewer.Interfaces.Processing;
    using Solvanex.Viewer.Processing;

    public class CorrectedImage : ICorrectedImage
    {
        private const int PreviewProcessingPriority = 0;

        /// <summary>
        /// Work items added by RequestUpdate are passed to HandleUpdateRequest on threads from the
        /// StandardThreadProvider created in the constructor, with the ProcessingPriority cast to
        /// int as their priority.
        /// </summary>
        private readonly PrioritizedBackgroundQueue<IProcessingRequest> processingQueue;
        private readonly ISourceImage sourceImage;

        private readonly ICoordinatesConverterFactory coordinatesConverterFactory;

        /// <summary>
        /// One request object is reconfigured with a scale and region before every target call.
        /// HandleUpdateRequest and UpdateGeometricalData both use it, so it is configured only
        /// while the lock on the preview is held.
        /// </summary>
        private readonly PreviewTargetRequest targetRequest;

        private readonly IPreview preview;
        private readonly ITarget target;

        private readonly ITaskFactoryHelper taskFactoryHelper;

        /// <summary>
        /// Starts unset. It is set when EditorUpdate feedback arrives, when a processing error
        /// clears the output size, or on Dispose. OutputSize and the projection methods block on
        /// it, so calls made before the first feedback wait until then.
        /// </summary>
        private readonly ManualResetEventSlim geometricalDataComputed = new ManualResetEventSlim(false);
        /// <summary>
        /// Holds the input and output image ids and the converter from the last EditorUpdate
        /// feedback that carried a CoordinateConverter.
        /// </summary>
        private readonly ViewerProjectionContext projectionContext = new ViewerProjectionContext();

        /// <summary>
        /// Full-scale size of the corrected output. It stays 0 by 0 until feedback reports
        /// ImageWidth and ImageHeight, and becomes Size.Empty after a processing error.
        /// </summary>
        private Size fullScaleOutputSize;

        public CorrectedImage(IPreviewFactory previewFactory, ISourceImage sourceImage, ICorrectionFilter correctionFilter, ICoordinatesConverterFactory coordinatesConverterFactory, ITaskFactoryHelper taskFactoryHelper)
        {
            if (previewFactory == null)
            {
                throw new ArgumentNullException("previewFactory");
            }

            if (sourceImage == null)
            {
                throw new ArgumentNullException("sourceImage");
            }

            if (correctionFilter == null)
            {
                throw new ArgumentNullException("correctionFilter");
            }

            if (coordinatesConverterFactory == null)
            {
                throw new ArgumentNullException("coordinatesConverterFactory");
            }

            if (taskFactoryHelper == null)
            {
                throw new ArgumentNullException("taskFactoryHelper");
            }

            this.sourceImage = sourceImage;
            this.coordinatesConverterFactory = coordinatesConverterFactory;
            this.taskFactoryHelper = taskFactoryHelper;

            // Each dequeued request is handed to HandleUpdateRequest, and the provider's threads
            // run at normal priority.
            this.processingQueue = new PrioritizedBackgroundQueue<IProcessingRequest>(this.HandleUpdateRequest, new StandardThreadProvider(ThreadPriority.Normal, 2000), 1, true);

            this.targetRequest = new PreviewTargetRequest();

            // The preview is built from the source image's preview source. The preview object is
            // also the lock for every use of the target.
            this.preview = previewFactory.Create(this.PreviewSource);
            this.target = this.preview.CreateTarget(this.ValidatedCorrectionSettings, TargetMode.EditorPipeline, 0, this.targetRequest, correctionFilter);

            // Handlers are attached before the feedback query starts, so the first
            // FeedbackValuesChanged reaches OnFeedbackValuesChanged.
            this.RegisterEvents();

            this.UpdateGeometricalDataAsync();
        }

        public event ValueChangedHandler<Size> OutputSizeChanged;

        public event ValueChangedHandler<ImageRotation> RotationChanged;

        public event ValueChangedHandler<ICorrectionSettings> SettingsChanged;

        #region Events

        public event GeometryUpdatedHandler GeometryUpdated;

        #endregion

        public bool IsDisposed { get; private set; }

        public Size OutputSize
        {
            get
            {
                // Blocks until feedback, a processing error or Dispose has set the event, then
                // returns the stored full-scale size.
                this.geometricalDataComputed.Wait();
                return this.fullScaleOutputSize;
            }
        }

        #region Source image

        public string ImagePath => this.sourceImage.ImagePath;

        public Size Size => this.sourceImage.Size;

        public ICorrectionSettings ValidatedCorrectionSettings => this.sourceImage.ValidatedCorrectionSettings;

        public ImageRotation ExifRotation => this.sourceImage.ExifRotation;

        public ImageRotation UserRotation
        {
            get 
            {
                return this.sourceImage.UserRotation;
            }

            set
            {
                this.sourceImage.UserRotation = value;
            }
        }

        public ImageRotation Rotation => this.sourceImage.Rotation;

        public ICorrectionSettings CorrectionSettings => this.sourceImage.CorrectionSettings;

        public IPreviewSource PreviewSource => this.sourceImage.PreviewSource;

        public IDOPMetadata Metadata => this.sourceImage.Metadata;

        #endregion

        public void Dispose()
        {
            this.IsDisposed = true;

            // Order matters
            this.UnregisterEvents();
            // Setting the event releases any thread blocked in OutputSize or a projection, since
            // no feedback handler is attached any more.
            this.geometricalDataComputed.Set();

            // Teardown runs on a task, so Dispose returns without waiting. The queue is disposed
            // before the lock is taken. The lock makes target disposal wait for a
            // HandleUpdateRequest or UpdateGeometricalData call that already holds it.
            this.taskFactoryHelper.StartNew(() =>
                                                {
                                                    this.processingQueue.Dispose();

                                                    // The lock is to prevent that the preview target is disposed while a the target is processing a request
                                                    lock (this.preview)
                                                    {
                                                        this.target.Dispose();
                                                        this.targetRequest.Dispose();
                                                    }
                                                }); 
        }

        public T GetExifValueOrDefault<T>(ExifKey key, T defaultValue)
        {
            return this.sourceImage.GetExifValueOrDefault(key, defaultValue);
        }

        public IProcessingToken RequestUpdate(Rect roi, uint scale, ProcessingPriority priority, ImageChangedHandler imageChangedHandler)
        {
            // For any non-empty region this reads OutputSize, so queuing can block until the
            // output size is known.
            roi = this.AdjustRoiToTiles(roi);

            var request = new ProcessingRequest(roi, scale, imageChangedHandler);
            var token = new ProcessingToken(this.processingQueue, request);

            this.processingQueue.AddWorkItem(request, (int)priority);
            return token;
        }

#region ImageProjector

        /// <summary>
        /// Maps an absolute point from input-image coordinates to output coordinates through the
        /// projection context. If TryProject fails, the point comes back unchanged.
        /// </summary>
        public Point ProjectAbsolutePointFromInputToOutput(Point point)
        {
            // Wait for target feedback values
            this.geometricalDataComputed.Wait();

            // Convert
            return this.ProjectAbsolutePoint(point, this.projectionContext.InputImageId, this.projectionContext.OutputImageId);
        }

        /// <summary>
        /// The reverse direction of the method above, output to input, with the same
        /// unchanged-point fallback.
        /// </summary>
        public Point ProjectAbsolutePointFromOutputToInput(Point point)
        {
            // Wait for target feedback values
            this.geometricalDataComputed.Wait();

            // Convert
            return this.ProjectAbsolutePoint(point, this.projectionContext.OutputImageId, this.projectionContext.InputImageId);
        }

        /// <summary>
        /// Normalized points are converted to absolute in the source space, projected, and
        /// converted back to normalized in the destination space.
        /// </summary>
        public Point ProjectNormalizedPointFromInputToOutput(Point point)
        {
            // Wait for target feedback values
            this.geometricalDataComputed.Wait();

            // Convert
            return this.ProjectNormalizedPoint(point, this.projectionContext.InputImageId, this.projectionContext.OutputImageId);
        }

        public Point ProjectNormalizedPointFromOutputToInput(Point point)
        {
            // Wait for target feedback values
            this.geometricalDataComputed.Wait();

            // Convert
            return this.ProjectNormalizedPoint(point, this.projectionContext.OutputImageId, this.projectionContext.InputImageId);
        }
        #endregion

        #region Request Handling

        /// <summary>
        /// Handle a requestItem update.
        /// </summary>
        /// <param name="requestItem">
        /// The update request.
        /// </param>
        private void HandleUpdateRequest(IWorkItem<IProcessingRequest> requestItem)
        {
            var request = requestItem.Item;

            // storeHandler fills these when the target raises TargetProcessed during
            // RequestProcess. If it does not fire before RequestProcess returns, they stay 0 or
            // null.
            uint processedScale = 0;
            IRegion processedRegion = null;
            IImage processedImage = null;
            EngineException exception = null;

            //// A locker is pinned on the Preview since all calls arround the target must be isolated. The preview can't produce concurrent target. 
            //// To avoid deadlock, restriction is that no locks must be defined between the region crop below and the process end.

            //// Configure target and ask for processing
            TargetProcessedHandler storeHandler = (scale, region, image, ex) =>
                {
                    processedScale = scale;
                    processedRegion = region;
                    processedImage = image;
                    exception = ex;
                };

            // Serializes this call with UpdateGeometricalData and target disposal, since all three
            // configure or use the single target and targetRequest.
            lock (this.preview)
            {
                // A request cancelled while it waited in the queue or for the lock is dropped
                // without calling its handler.
                if (requestItem.IsCancelled)
                {
                    return;
                }

                this.targetRequest.Configure(request.Scale, request.Roi);
                // The handler is attached only for this call and removed in finally even if
                // RequestProcess throws, so the captured values belong to this request alone.
                this.target.TargetProcessed += storeHandler;

                try
                {
                    this.target.RequestProcess(requestItem.CancellationToken);
                }
                finally
                {
                    this.target.TargetProcessed -= storeHandler;
                }
            }

            // Propagate callback
            if ((processedRegion != null && processedImage != null) || exception != null)
            {
                // Called outside the lock, and only when both a region and an image were produced
                // or an engine error was reported. A run that produced neither raises nothing.
                request.RaiseImageChanged(processedScale, processedRegion, processedImage, null, exception);
            }
        }

        #endregion

        /// <summary>
        /// Expands the region outward to 256-pixel tile boundaries and clamps the far corner to the
        /// output size. For example, with roi (300, 100, 500, 200) and output 2000 by 1500, the
        /// start snaps to (256, 0). The end X is min(2000, 256 + 256 + 500 + 12) = 1024 and the end
        /// Y is min(1500, 256 + 0 + 200 + 56) = 512.
        /// </summary>
        private Rect AdjustRoiToTiles(Rect roi)
        {
            // Empty rect is a request for full downscaling
            if (roi == Rect.Empty)
            {
                return roi;
            }

            var outputSize = this.OutputSize;

            // In C# the remainder of a negative X is negative, for example -300 % 256 = -44, which
            // gives -256. Math.Max then keeps the start at 0.
            var previousTile = new Point(Math.Max(0, roi.X - (roi.X % 256)), Math.Max(0, roi.Y - (roi.Y % 256)));

            // When the origin is negative, the part of the region before 0 is removed from the
            // extent. For example, X -100 with width 400 leaves 300.
            var width = roi.X < 0 ? roi.X + roi.Width : roi.Width;
            var height = roi.Y < 0 ? roi.Y + roi.Height : roi.Height;
            var nextTile = new Point(Math.Min(outputSize.Width, 256 + previousTile.X + width + (256 - (width % 256))), Math.Min(outputSize.Height, 256 + previousTile.Y + height + (256 - (height % 256))));

            var adjusted = new Rect(previousTile, nextTile);
            return adjusted;
        }

        private void UpdateGeometricalDataAsync()
        {
            // Runs the feedback query on a task, so the constructor does not wait for the target.
            Task.Factory.StartNew(this.UpdateGeometricalData);
        }

        /// <summary>
        /// Refresh geometrical datas.
        /// </summary>
        private void UpdateGeometricalData()
        {
            lock (this.preview)
            {
                // Configure and perform
                this.targetRequest.Configure(0, Rect.Empty);
                // Scale 0 and an empty region are what the shared request carries during the
                // feedback query. The default token cannot be cancelled, and the values come back
                // through FeedbackValuesChanged.
                this.target.RequestFeedbackValues(new CancellationToken());
            }
        }

        /// <summary>
        /// Handle feedback values change.
        /// </summary>
        /// <param name="feedbackValues">The output feedback values.</param>
        /// <param name="updateSource">The source of the feedback update.</param>
        private void OnFeedbackValuesChanged(IDictionary<string, object> feedbackValues, UpdateSource updateSource)
        {
            // Only EditorUpdate feedback refreshes the projection context and output size.
            // ParametersOnly feedback that carries a CoordinateConverter only raises
            // GeometryUpdated, and any other source is ignored.
            if (updateSource == UpdateSource.EditorUpdate)
            {
                // Obtain projection context
                if (feedbackValues.TryGetValue("CoordinateConverter", out var converter))
                {
                    // The converter factory turns the raw feedback value into a description, which
                    // the context combines with the source image size.
                    var converterDesciption = this.coordinatesConverterFactory.Create(converter);
                    this.projectionContext.Update(this.Size, converterDesciption);
                }

                // Obtain output size
                var previousSize = this.fullScaleOutputSize;
                // Both ImageWidth and ImageHeight must be present, otherwise the stored size keeps
                // its previous value. The event is still set below, so any EditorUpdate feedback
                // releases waiters, and they read 0 by 0 if no size was ever reported.
                if (this.TryGetOutputSize(feedbackValues, out var outputSize))
                {
                    this.fullScaleOutputSize = outputSize;
                    this.geometricalDataComputed.Set();

                    // Raise output size change
                    if (previousSize != this.fullScaleOutputSize)
                    {
                        // Listeners hear only real changes, such as 0 by 0 to 4000 by 3000 on the
                        // first report, and nothing when the same size is reported again.
                        this.OutputSizeChanged.Raise(previousSize, this.fullScaleOutputSize);
                    }
                }

                // Publish availability
                this.geometricalDataComputed.Set();
            }
            else if (updateSource.Equals(UpdateSource.ParametersOnly) && feedbackValues.ContainsKey("CoordinateConverter"))
            {
                this.OnGeometryUpdated();
            }
        }

        /// <summary>
        /// This stays attached for the object's lifetime, so it sees every TargetProcessed,
        /// including those during HandleUpdateRequest. On an engine error the output size becomes
        /// Size.Empty and waiters are released.
        /// </summary>
        private void OnTargetProcessed(uint scale, IRegion region, IImage image, EngineException exception)
        {
            if (exception != null)
            {
                var size = this.fullScaleOutputSize;
                this.fullScaleOutputSize = Size.Empty;
                this.geometricalDataComputed.Set();

                // Raised only if the size was not already empty.
                if (this.fullScaleOutputSize != size)
                {
                    this.OutputSizeChanged.Raise(size, this.fullScaleOutputSize);
                }
            }
        }

        private bool TryGetOutputSize(IDictionary<string, object> feedbackValues, out Size outputSize)
        {
            if (feedbackValues.TryGetValue("ImageWidth", out var width) &&
                feedbackValues.TryGetValue("ImageHeight", out var height))
            {
                // Both values are unboxed as uint, so they must be stored as uint. A boxed value
                // of any other numeric type throws InvalidCastException.
                outputSize = new Size((uint)width, (uint)height);
                return true;
            }

            // default(Size) is 0 by 0, and callers ignore it when false is returned.
            outputSize = default(Size);
            return false;
        }

        /// <summary>
        /// Project an absolute point.
        /// </summary>
        /// <param name="absoluteFromPoint">
        /// The absolute position.
        /// </param>
        /// <param name="from">
        /// The source.
        /// </param>
        /// <param name="to">
        /// The destination.
        /// </param>
        /// <returns>
        /// A point located in source's domain.
        /// </returns>
        private Point ProjectAbsolutePoint(Point absoluteFromPoint, string from, string to)
        {
            // TryProject maps the point between the two image ids held by the context. When it
            // fails, the input point is returned as it came.
            if (this.projectionContext.TryProject(from, absoluteFromPoint, to, out var absoluteToPoint))
            {
                return absoluteToPoint;
            }

            return absoluteFromPoint;
        }

        /// <summary>
        /// Project a normalized point.
        /// </summary>
        /// <param name="normalizedFromPoint">
        /// The normalized position.
        /// </param>
        /// <param name="from">
        /// The source.
        /// </param>
        /// <param name="to">
        /// The destination.
        /// </param>
        /// <returns>
        /// A point located in source's domain.
        /// </returns>
        private Point ProjectNormalizedPoint(Point normalizedFromPoint, string from, string to)
        {
            // Ensure available data
            this.geometricalDataComputed.Wait();

            // Convert
            if (this.projectionContext.TryConvertToAbsoluteCoordinates(from, normalizedFromPoint, out var absoluteFromPoint) &&
                this.projectionContext.TryProject(from, absoluteFromPoint, to, out var absoluteToPoint) &&
                this.projectionContext.TryConvertToNormalizedCoordinates(to, absoluteToPoint, out var normalizedToPoint))
            {
                return normalizedToPoint;
            }

            // Reached when any of the three conversions fails, so the caller gets the input
            // normalized point unchanged.
            return normalizedFromPoint;
        }

        /// <summary>
        /// Source rotation and settings events are forwarded as this object's own events, and
        /// target events drive the output size and projection state. UnregisterEvents removes these
        /// same four handlers.
        /// </summary>
        private void RegisterEvents()
        {
            this.sourceImage.RotationChanged += this.OnRotationChanged;
            this.sourceImage.SettingsChanged += this.OnSettingsChanged;

            this.target.FeedbackValuesChanged += this.OnFeedbackValuesChanged;
            this.target.TargetProcessed += this.OnTargetProcessed;
        }

        private void UnregisterEvents()
        {
            this.sourceImage.RotationChanged -= this.OnRotationChanged;
            this.sourceImage.SettingsChanged -= this.OnSettingsChanged;

            this.target.FeedbackValuesChanged -= this.OnFeedbackValuesChanged;
            this.target.TargetProcessed -= this.OnTargetProcessed;
        }

        private void OnRotationChanged(EventArgs<ImageRotation> args)
        {
            this.RotationChanged.Forward(args);
        }

        private void OnSettingsChanged(EventArgs<ICorrectionSettings> args)
        {
            this.SettingsChanged.Forward(args);
        }

        private void OnGeometryUpdated()
        {
            var handler = this.GeometryUpdated;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
