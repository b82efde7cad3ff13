using System;
using System.Collections.Generic;
using System.Windows;
using Solvanex.Interfaces.Image.Metadata;
using Solvanex.Preview.Interfaces;
using Solvanex.Preview.Interfaces.Factories;
using Solvanex.Preview.Interfaces.Scheduler;
using Solvanex.Viewer.Interfaces.Helpers;
using Solvanex.Viewer.Interfaces.Image;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Preview;
using PelveNex.CorrectionEngine.Interfaces.Agent;
using PelveNex.UI.Projection;
using PostSharp.Patterns.Contracts;
using PelveNex.CorrectionEngine.Interfaces.Exceptions;
using PelveNex.CorrectionEngine.Interfaces.Engine;
using PelveNex.CorrectionEngine.Interfaces.Image;
using PelveNex.CorrectionEngine.Metadata;

namespace Solvanex.Preview.Viewer.Image
{
    using IPreviewService = Solvanex.Preview.Interfaces.IPreviewService;
    using ImageChangedHandler = Solvanex.Preview.Interfaces.Scheduler.ImageChangedHandler;
    using ITarget = Solvanex.Preview.Interfaces.ITarget;
    /// <summary>
    ///     Source image with its corrected previews.
    /// </summary>
    public class CorrectedImage : ICorrectedImage
    {
        /// <summary>
        ///     The source image.
        /// </summary>
        private readonly ISourceImage sourceImage;

        /// <summary>
        ///     The correction filter.
        /// </summary>
        private readonly ICorrectionFilter correctionFilter;

        /// <summary>
        ///     The coordinates converter factory.
        /// </summary>
        private readonly ICoordinatesConverterFactory coordinatesConverterFactory;

        /// <summary>
        ///     The projection context.
        /// </summary>
        private readonly ViewerProjectionContext projectionContext = new ViewerProjectionContext();

        /// <summary>
        ///     The events queue.
        /// </summary>
        private readonly IEventsQueue eventsQueue;

        /// <summary>
        ///     Associated preview.
        /// </summary>
        private readonly IScheduledPreview preview;

        /// <summary>
        ///     List of associated targets.
        /// </summary>
        private readonly Dictionary<ITargetRequest, IScheduledTarget> targets =
            new Dictionary<ITargetRequest, IScheduledTarget>();

        /// <summary>
        ///     The prepare is requested.
        /// </summary>
        private bool isPrepareRequested;

        /// <summary>
        ///     The initialized
        /// </summary>
        private bool isInitialized;

        /// <summary>
        ///     Initializes a new instance of the <see cref="CorrectedImage"/> class.
        /// </summary>
        /// <param name="previewService">The preview service.</param>
        /// <param name="scheduler">The scheduler.</param>
        /// <param name="sourceImage">The source image.</param>
        /// <param name="correctionFilter">The correction filter.</param>
        /// <param name="coordinatesConverterFactory">The coordinates converter factory.</param>
        /// <param name="eventsQueue">The events queue.</param>
        public CorrectedImage(
            [NotNull]IPreviewService previewService, 
            [NotNull]IProcessingScheduler scheduler, 
            [NotNull]ISourceImage sourceImage,
            [NotNull]ICorrectionFilter correctionFilter,
            [NotNull]ICoordinatesConverterFactory coordinatesConverterFactory,
            [NotNull]IEventsQueue eventsQueue)
        {
            this.sourceImage = sourceImage;
            this.correctionFilter = correctionFilter;
            this.coordinatesConverterFactory = coordinatesConverterFactory;
            this.eventsQueue = eventsQueue;

            // Starts empty so the first Prepare feedback that carries a size always differs from
            // it and raises OutputSizeChanged, unless the reported size is itself empty.
            OutputSize = Size.Empty;
            // The preview is obtained before any target exists; AddTarget relies on it, so this
            // must run before events can reach the instance.
            preview = previewService.GetPreview(PreviewSource, scheduler);

            // Only source-image events are hooked here; target events are hooked per target in
            // AddTarget and unhooked in RemoveTarget.
            RegisterEvents();
        }

        /// <inheritdoc />
        public event Action<Size> OutputSizeChanged;

        /// <inheritdoc />
        public event ValueChangedHandler<ImageRotation> RotationChanged;

        /// <inheritdoc />
        public event ValueChangedHandler<ICorrectionSettings> SettingsChanged;

        /// <inheritdoc />
        public event GeometryUpdatedHandler GeometryUpdated;

        /// <inheritdoc />
        public event Action<Size> Initialized;

        /// <inheritdoc />
        public bool IsInitialized
        {
            get
            {
                return isInitialized;
            }

            private set
            {
                // Initialized fires only on the false-to-true transition; nothing here sets it
                // back to false, so later size changes are reported through OutputSizeChanged
                // instead.
                if (isInitialized != value)
                {
                    isInitialized = value;
                    // OutputSize must already hold the new size when this runs, which is why the
                    // feedback handler assigns it before setting IsInitialized.
                    RaiseInitialized(OutputSize);
                }
            }
        }

        /// <inheritdoc />
        public Size OutputSize { get; private set; }

        /// <inheritdoc />
        public string ImagePath => sourceImage.ImagePath;

        /// <inheritdoc />
        public Size Size => sourceImage.Size;

        /// <inheritdoc />
        public virtual ICorrectionSettings CorrectionSettings => sourceImage.CorrectionSettings;

        /// <inheritdoc />
        public ImageRotation ExifRotation => sourceImage.ExifRotation;

        /// <inheritdoc />
        public ImageRotation UserRotation
        {
            get
            {
                return sourceImage.UserRotation;
            }

            set
            {
                sourceImage.UserRotation = value;
            }
        }

        /// <inheritdoc />
        public ImageRotation Rotation => sourceImage.Rotation;

        /// <inheritdoc />
        public IPreviewSource PreviewSource => sourceImage.PreviewSource;

        /// <inheritdoc />
        public void AddTarget(ITargetRequest targetRequest)
        {
            // Every target is built with the current settings and the shared filter in Base mode;
            // only the priority differs per request.
            var target = preview.CreateTarget(
                CorrectionSettings, 
                TargetMode.Preview, 
                targetRequest.Priority, 
                targetRequest, 
                correctionFilter);

            lock (targets)
            {
                // Dictionary.Add throws on a duplicate request, so the same request cannot be
                // added twice without being removed first.
                targets.Add(targetRequest, target);
            }            
            
            // Events are hooked after the target is stored, so a callback that looks up the target
            // can find it.
            RegisterTargetEvents(target);
            // Only the first added target triggers a Prepare; later targets reuse the geometry it
            // reports.
            UpdateGeometricalData(targetRequest);
        }

        /// <inheritdoc />
        public void RemoveTarget(ITargetRequest targetRequest)
        {
            IScheduledTarget target;

            lock (targets)
            {
                // The indexer throws KeyNotFoundException for an unknown request, before anything
                // is removed or unhooked.
                target = targets[targetRequest];
                targets.Remove(targetRequest);
            }
            
            // Unhooking before disposal keeps late callbacks from the disposed target out of the
            // events queue.
            UnregisterTargetEvents(target);
            target.Dispose();
        }

        /// <inheritdoc />
        public virtual void Dispose()
        {
            // Targets still registered are neither unhooked nor disposed here; only the preview
            // and source-image handlers are released.
            UnregisterEvents();
            preview.Dispose();
        }

        /// <inheritdoc />
        public TMetadata GetMetadata<TMetadata>() where TMetadata : IMetadata
        {
            return sourceImage.GetMetadata<TMetadata>();
        }

        /// <inheritdoc />
        public T GetExifValueOrDefault<T>(ExifKey key, T defaultValue)
        {
            return sourceImage.GetExifValueOrDefault(key, defaultValue);
        }

        /// <summary>
        /// Requests the update.
        /// </summary>
        /// <param name="targetRequest">The target request.</param>
        /// <param name="priority">The priority.</param>
        /// <param name="imageChangedHandler">The image changed handler.</param>
        public void RequestUpdate(ITargetRequest targetRequest, ProcessingPriority priority, ImageChangedHandler imageChangedHandler)
        {
            var target = GetTarget(targetRequest);
            // Throws if the request was never added or was already removed.
            target.EnqueueProcess(imageChangedHandler, priority);
        }

        /// <inheritdoc />
        public Point ProjectAbsolutePointFromInputToOutput(Point point)
        {
            return ProjectAbsolutePoint(point, projectionContext.InputImageId, projectionContext.OutputImageId);
        }

        /// <inheritdoc />
        public Point ProjectAbsolutePointFromOutputToInput(Point point)
        {
            return ProjectAbsolutePoint(point, projectionContext.OutputImageId, projectionContext.InputImageId);
        }

        /// <inheritdoc />
        public Point ProjectNormalizedPointFromInputToOutput(Point point)
        {
            return ProjectNormalizedPoint(point, projectionContext.InputImageId, projectionContext.OutputImageId);
        }

        /// <inheritdoc />
        public Point ProjectNormalizedPointFromOutputToInput(Point point)
        {
            return ProjectNormalizedPoint(point, projectionContext.OutputImageId, projectionContext.InputImageId);
        }

        /// <summary>
        ///     Updates the geometrical data.
        /// </summary>
        /// <param name="targetRequest">The target request.</param>
        private void UpdateGeometricalData(ITargetRequest targetRequest)
        {
            // The flag is never reset, so one Prepare is issued per instance even if that target
            // is removed later.
            if (isPrepareRequested == false)
            {
                isPrepareRequested = true;
                GetTarget(targetRequest).EnqueuePrepare();
            }
        }

        /// <summary>
        /// Called when [feedback values changed].
        /// </summary>
        /// <param name="feedbackValues">The feedback values.</param>
        /// <param name="updateSource">The update source.</param>
        private void OnFeedbackValuesChanged(IDictionary<string, object> feedbackValues, UpdateSource updateSource)
        {
            // Feedback arrives on the engine's thread; the work is moved onto the events queue so
            // state and event raising happen there.
            eventsQueue.Enqueue(
                () => 
                {
                    OnFeedbackValuesChangedAsync(feedbackValues, updateSource);
                }
            );
        }

        /// <summary>
        /// Called when [feedback values changed async].
        /// </summary>
        /// <param name="feedbackValues">The feedback values.</param>
        /// <param name="updateSource">The update source.</param>
        private void OnFeedbackValuesChangedAsync(IDictionary<string, object> feedbackValues, UpdateSource updateSource)
        {
            // Only Prepare feedback sets the projection and output size; Process feedback with a
            // converter just signals that the geometry changed.
            if (updateSource == UpdateSource.Prepare)
            {
                object coordinateConverter;

                if (feedbackValues.TryGetValue("CoordinateConverter", out coordinateConverter))
                {
                    // The converter object comes from the engine untyped; the factory turns it
                    // into point and ellipse converters for the projection context.
                    projectionContext.Update(Size, coordinatesConverterFactory.CreatePointCoordinatesConverter(coordinateConverter), coordinatesConverterFactory.CreateEllipseCoordinatesConverter(coordinateConverter));
                }

                var outputSizeOld = OutputSize;
                Size outputSize;
                 
                // If either dimension is missing, OutputSize and IsInitialized are left as they
                // were.
                if (TryGetOutputSize(feedbackValues, out outputSize))
                {                    
                    OutputSize = outputSize;
                    // Set after OutputSize so subscribers to Initialized receive the new size.
                    IsInitialized = true;

                    if (outputSizeOld != OutputSize)
                    {
                        if (OutputSizeChanged != null)
                        {
                            OutputSizeChanged(OutputSize);
                        }
                    }
                }
            }
            else if (updateSource == UpdateSource.Process && feedbackValues.ContainsKey("CoordinateConverter"))
            {
                OnGeometryUpdated();
            }
        }

        /// <summary>
        /// Called when [target processed].
        /// </summary>
        /// <param name="scale">The scale.</param>
        /// <param name="region">The region.</param>
        /// <param name="image">The image.</param>
        /// <param name="exception">The exception.</param>
        private void OnTargetProcessed(uint scale, IRegion region, IImage image, EngineException exception)
        {
            // Same hand-off as the feedback path: processing results are handled on the events
            // queue.
            eventsQueue.Enqueue(
                () =>
                {
                    OnTargetProcessedAsync(scale, region, image, exception);
                }
            );
        }

        /// <summary>
        /// Called when [target processed async].
        /// </summary>
        /// <param name="scale">The scale.</param>
        /// <param name="region">The region.</param>
        /// <param name="image">The image.</param>
        /// <param name="exception">The exception.</param>
        private void OnTargetProcessedAsync(uint scale, IRegion region, IImage image, EngineException exception)
        {
            // A failed processing resets the output size to empty; success leaves it alone, since
            // sizes come only from Prepare feedback.
            if (exception != null)
            {
                var oldSize = OutputSize;
                OutputSize = Size.Empty;
                // Raised only when the size was non-empty, so repeated failures notify once.
                if (OutputSize != oldSize)
                {
                    if (OutputSizeChanged != null)
                    {
                        OutputSizeChanged(OutputSize);
                    }
                }
            }
        }

        /// <summary>
        /// Tries to get size of the output.
        /// </summary>
        /// <param name="feedbackValues">The feedback values.</param>
        /// <param name="outputSize">Size of the output.</param>
        /// <returns><c>true</c> if size is valid, <c>false</c> otherwise.</returns>
        private bool TryGetOutputSize(IDictionary<string, object> feedbackValues, out Size outputSize)
        {
            object width;
            object height;

            if (feedbackValues.TryGetValue("ImageWidth", out width) && feedbackValues.TryGetValue("ImageHeight", out height))
            {
                // Unboxing requires the values to be boxed uint exactly; another numeric type
                // throws InvalidCastException.
                var w = (uint)width;
                var h = (uint)height;

                // For example, width 6000 and height 4000 give a Size of 6000 by 4000.
                outputSize = new Size(w, h);
                return true;
            }

            outputSize = default(Size);
            return false;
        }

        /// <summary>
        /// Projects the absolute point from one image to another.
        /// </summary>
        /// <param name="absoluteFromPoint">From point.</param>
        /// <param name="from">From image.</param>
        /// <param name="to">To image.</param>
        /// <returns>Projected point.</returns>
        private Point ProjectAbsolutePoint(Point absoluteFromPoint, string from, string to)
        {
            Point absoluteToPoint;
            if (projectionContext.TryProject(from, absoluteFromPoint, to, out absoluteToPoint))
            {
                return absoluteToPoint;
            }

            // Before the projection context is ready, or when projection fails, the point is
            // returned unchanged.
            return absoluteFromPoint;
        }
        /// <summary>
        /// Projects the normalized point from one image to another.
        /// </summary>
        /// <param name="normalizedFromPoint">From point.</param>
        /// <param name="from">From image.</param>
        /// <param name="to">To image.</param>
        /// <returns>Projected point.</returns>
        private Point ProjectNormalizedPoint(Point normalizedFromPoint, string from, string to)
        {
            Point absoluteFromPoint;

            // Normalized points are converted to absolute pixels of the source image, projected,
            // then normalized against the target image; for example (0.5, 0.5) on a 6000 by 4000
            // input becomes (3000, 2000) before projection.
            if (projectionContext.TryConvertToAbsoluteCoordinates(from, normalizedFromPoint, out absoluteFromPoint))
            {
                Point absoluteToPoint;

                if (projectionContext.TryProject(from, absoluteFromPoint, to, out absoluteToPoint))
                {
                    Point normalizedToPoint;

                    if (projectionContext.TryConvertToNormalizedCoordinates(to, absoluteToPoint, out normalizedToPoint))
                    {
                        return normalizedToPoint;
                    }
                }
            }

            // Any failed step returns the original normalized point unchanged, not a partial
            // result.
            return normalizedFromPoint;
        }

        /// <summary>
        /// Gets a scheduled target.
        /// </summary>
        /// <param name="targetRequest">The target request.</param>
        /// <returns>The scheduled target.</returns>
        private IScheduledTarget GetTarget(ITargetRequest targetRequest)
        {
            // Guards the dictionary against concurrent AddTarget and RemoveTarget calls; the
            // target itself is used outside the lock.
            lock (targets)
            {
                return targets[targetRequest];
            }
        }

        /// <summary>
        ///     Registers the events.
        /// </summary>
        private void RegisterEvents()
        {
            sourceImage.RotationChanged += OnRotationChanged;
            sourceImage.SettingsChanged += OnSettingsChanged;
        }

        /// <summary>
        ///     Unregisters the events.
        /// </summary>
        private void UnregisterEvents()
        {
            sourceImage.RotationChanged -= OnRotationChanged;
            sourceImage.SettingsChanged -= OnSettingsChanged;
        }

        /// <summary>
        /// Registers the target events.
        /// </summary>
        /// <param name="target">The target.</param>
        private void RegisterTargetEvents(ITarget target)
        {
            target.FeedbackValuesChanged += OnFeedbackValuesChanged;
            target.TargetProcessed += OnTargetProcessed;
        }

        /// <summary>
        /// Unregisters the target events.
        /// </summary>
        /// <param name="target">The target.</param>
        private void UnregisterTargetEvents(ITarget target)
        {
            target.FeedbackValuesChanged -= OnFeedbackValuesChanged;
            target.TargetProcessed -= OnTargetProcessed;
        }

        /// <summary>
        /// Called when [rotation changed].
        /// </summary>
        /// <param name="args">The <see cref="EventArgs{ImageRotation}"/> instance containing the event data.</param>
        private void OnRotationChanged(EventArgs<ImageRotation> args)
        {
            // Forward passes the source image's args on unchanged to this instance's subscribers.
            RotationChanged.Forward(args);
        }

        /// <summary>
        /// Called when [settings changed].
        /// </summary>
        /// <param name="args">The <see cref="EventArgs{ICorrectionSettings}"/> instance containing the event data.</param>
        private void OnSettingsChanged(EventArgs<ICorrectionSettings> args)
        {
            SettingsChanged.Forward(args);
        }
        private void OnGeometryUpdated()
        {
            // Null check: the event may have no subscribers.
            if (GeometryUpdated != null)
            {
                GeometryUpdated();
            }
        }

        private void RaiseInitialized(Size outputSize)
        {
            if (Initialized != null)
            {
                Initialized(outputSize);
            }
        }
    }
}
