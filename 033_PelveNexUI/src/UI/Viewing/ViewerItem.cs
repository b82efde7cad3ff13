namespace PelveNex.UI.UI.Viewing
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Color = PelveNex.Color;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Preview;
    using LandeZa.OpticsPro.Interfaces.Projection;
    using PelveNex.CorrectionEngine.Interfaces.Color;
    using PelveNex.CorrectionEngine.Interfaces.Coordinates;
    using PelveNex.CorrectionEngine.Settings.Interfaces;
    using PelveNex.Extensibility;
    using PelveNex.Logger.Extension;
    using PelveNex.UI.Projection;

    /// <summary>
    /// ViewerItem encapsulate all representation associate to an item, used when multi item is activated by Viewer.
    /// </summary>
	public class ViewerItem
    {
        /// <summary>
        /// Used only as a log label when every outstanding scale has been processed; it may be
        /// empty when built through the parameterless constructor.
        /// </summary>
        private readonly string name;
        private readonly ICorrectionSettingsService correctionSettingsService;
        /// <summary>
        /// Created once in the constructor and never replaced, so the same instance is handed out
        /// by ProjectionContext for the item's whole life; it is only invalidated or updated in
        /// place.
        /// </summary>
        private readonly ViewerProjectionContext projectionContext;
        private IDopItem item;
        private IPreview preview;
        private IMultiscaleOutput output;
        private readonly object previewLock = new object();
        private readonly object feedbackLock = new object();
        /// <summary>
        /// Scales asked for on the current output. The set itself is the lock object for both scale
        /// sets, so any reader or writer of either set must hold it.
        /// </summary>
        private readonly HashSet<uint> requestedScales = new HashSet<uint>();

        /// <summary>
        /// Snapshot of requestedScales taken when processing starts; it drains as each scale is
        /// processed and reaching empty signals the end of processing.
        /// </summary>
        private readonly HashSet<uint> scalesToBeProcessed = new HashSet<uint>();
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewerItem"/> class.
        /// </summary>
        [Obsolete("Ctor required to Mock class")]
        public ViewerItem()
            : this(string.Empty, Services.Helper.ServiceLocator().GetModule<ICorrectionSettingsService>(null))
        {
        }
        
		/// <summary>
        /// Initializes a new instance of the <see cref="ViewerItem"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="correctionSettingsService">The correction settings service.</param>
        public ViewerItem(string name, ICorrectionSettingsService correctionSettingsService)
        {
            // The parameterless constructor passes whatever the service locator returns, so a
            // missing module surfaces here as this exception.
            if (correctionSettingsService == null)
            {
                throw new ArgumentNullException("correctionSettingsService");
            }

            this.name = name;
            this.correctionSettingsService = correctionSettingsService;
            this.projectionContext = new ViewerProjectionContext();
        }

        /// <summary>
        /// Called when a new preview is available.
        /// </summary>
        public event PreviewAvailableHandler PreviewAvailable;

        /// <summary>
        /// Called when the previewed item changed.
        /// </summary>
        public event PreviewItemChangedHandler PreviewItemChanged;

        /// <summary>
        /// Called when the preview size changed.
        /// </summary>
        public event PreviewSizeChangedHandler PreviewSizeChanged;

        /// <summary>
        /// Called when the processing status of the preview changed.
        /// </summary>
        public event Action<bool> ProcessingStatusChanged;

        /// <summary>
        /// Gets or sets the new item.
        /// </summary>
        /// <value>The item.</value>
        public virtual IDopItem Item
        {
            get
            {
                return this.item;
            }
            
			internal set
            {
                // The projection depends on the item, so any cached projection is invalidated even
                // when the same item is set again.
                this.item = value;
                this.projectionContext.Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the preview.
        /// </summary>
        /// <value>The preview.</value>
        public IPreview Preview
        {
            get
            {
                return this.preview;
            }

            internal set
            {
                // Handlers are moved only on a real change, so setting the same preview twice
                // never subscribes the handler twice.
                if (this.preview != value)
                {
                    this.UnregisterPreviewEvents();
                    this.preview = value;
                    this.RegisterPreviewEvents();
                }

                // Runs even when the preview is unchanged. Dropping the output also clears the
                // requested scales, so the caller must attach a new output and request its scales
                // again.
                this.projectionContext.Invalidate();
                this.Output = null;
            }
        }

        /// <summary>
        /// Gets the correction settings of the item
        /// </summary> 
        public ICorrectionSettings CorrectionSettings { get; internal set; }

        /// <summary>
        /// Gets the ProjectionContext of the image.
        /// </summary>
        public IProjectionContext ProjectionContext
        {
            get
            {
                return this.projectionContext;
            }
        }

        /// <summary>
        /// Gets the output associate to preview.
        /// </summary>
        public IMultiscaleOutput Output
        {
            get
            {
                return this.output;
            }
            
            set
            {
                // Handlers are detached from the old output before the swap, so TargetProcessed
                // and feedback from a replaced output no longer reach this item.
                if (this.output != value)
                {
                    this.UnregisterOutputEvents();
                    this.output = value;
                    this.RegisterOutputEvents();
                    // Requested scales belong to the previous output, so they are cleared whenever
                    // the output changes.
                    this.ClearRequestedScales();
                }
            }
        }

        /// <summary>
        /// Gets the preview size.
        /// </summary>
        /// <value>The size of the preview.</value>
        [Obsolete]
        public Size PreviewSize { get; internal set; }

        /// <summary>
        /// Gets possibility to hold lock on preview acquisition and attribution.
        /// </summary>
        public object PreviewLock
        {
            get
            {
                return this.previewLock;
            }
        }

        /// <summary>
        /// Gets or sets an Acquisition token available that must be released after usage only.
        /// </summary>
        public IPreviewToken PreviewToken { get; internal set; }

        /// <summary>
        /// Get a value indicating is underlining resources are available.
        /// </summary>
        /// <returns>true if both the item and the preview are set, otherwise false.</returns>
        public bool IsValid()
        {
            return this.Item != null && this.Preview != null;
        }

        /// <summary>
        /// Removes a requested scale.
        /// </summary>
        /// <param name="outputParameter">The output.</param>
        /// <param name="scale">The scale.</param>
        public void RemoveRequestedScale(IMultiscaleOutput outputParameter, uint scale)
        {
            // The output argument is ignored; scales are tracked per item, not per output.
            // Removing a scale that is absent does nothing.
            lock (this.requestedScales)
            {
                this.requestedScales.Remove(scale);
            }
        }

        /// <summary>
        /// Adds a requested scale.
        /// </summary>
        /// <param name="outputParameter">The output parameter.</param>
        /// <param name="scale">The scale.</param>
        public void AddRequestedScale(IMultiscaleOutput outputParameter, uint scale)
        {
            lock (this.requestedScales)
            {
                // The set ignores duplicates, so asking for the same scale twice leaves one entry.
                this.requestedScales.Add(scale);
            }
        }

        /// <summary>
        /// Picks the color.
        /// </summary>
        /// <param name="x">the x.</param>
        /// <param name="y">the y.</param>
        /// <param name="radius">the radiius.</param>
        /// <param name="destColorSpace">destination  color space.</param>
        /// <returns>The Color or null if outside</returns>
        public Color? PickColor(uint x, uint y, uint radius, IColorSpace destColorSpace)
        {
            // Uses the field directly, so calling this before a preview is set throws a null
            // reference exception; check IsValid first.
            return this.preview.PickColor(x, y, radius, destColorSpace);
        }
        
        internal void RaisePreviewSizeChanged(IMultiscaleOutput outputParameter, Size newSize)
        {
            // Fires only on a real size change, and the stored size is updated before handlers run
            // so they see the new value.
            if (this.PreviewSize != newSize)
            {
                var oldSize = this.PreviewSize;
                this.PreviewSize = newSize;
                var handler = this.PreviewSizeChanged;
                if (handler != null)
                {
                    handler(oldSize, newSize);
                }
            }
        }

        internal void RaisePreviewItemChanged(IDopItem oldItem, IDopItem newItem)
        {
            var handler = this.PreviewItemChanged;
            if (handler != null)
            {
                handler(oldItem, newItem);
            }
        }

        internal void RaisePreviewAvailable(IMultiscaleOutput outputParameter, uint scale)
        {
            var handler = this.PreviewAvailable;
            if (handler != null)
            {
                handler(outputParameter, scale);
            }
        }
        
        internal void OnFeedbackValuesUpdated(IDictionary<string, object> feedbackValues, UpdateSource updateSource)
        {
            // Serializes projection updates coming from feedback on different threads.
            lock (this.feedbackLock)
            {
                // Only feedback from the output engine carries the coordinate converters; feedback
                // from any other source is ignored.
                if (updateSource == UpdateSource.Process)
                {
                    var pointCoordinatesConverter = this.correctionSettingsService
                        .GetReadOnlyFeedbackParameter<ICoordinatesCorrection>(feedbackValues, x => x.PointConverter);
                    if (pointCoordinatesConverter == null)
                    {
                        // Both converters are required, so the projection is never updated with
                        // only one of them.
                        throw new InvalidOperationException("Could not find ICoordinatesCorrection in feedback values");
                    }

                    var ellipseCoordinatesConverter = this.correctionSettingsService
                        .GetReadOnlyFeedbackParameter<ICoordinatesCorrection>(feedbackValues, x => x.EllipseConverter);
                    if (ellipseCoordinatesConverter == null)
                    {
                        throw new InvalidOperationException("Could not find ICoordinatesCorrection in feedback values");
                    }

                    this.projectionContext.Update(
                        this.item,
                        pointCoordinatesConverter.GetValue<IPointCoordinatesConverter>(),
                        ellipseCoordinatesConverter.GetValue<IEllipseCoordinatesConverter>());
                }
            }
        }

        private void RaiseTargetProcessed(IMultiscaleOutput outputParameter, uint scale)
        {
            // The size is refreshed before PreviewAvailable fires, so listeners that redraw on
            // availability see the current output size.
            RaisePreviewSizeChanged(outputParameter, outputParameter.OutputSize);
            var handler = PreviewAvailable;
            if (handler != null)
            {
                handler(outputParameter, scale);
            }
        }

        private void RegisterPreviewEvents()
        {
            if (this.preview != null)
            {
                this.preview.PreviewProcessingStatusChanged += this.OnPreviewProcessingStatusChanged;
            }
        }

        private void UnregisterPreviewEvents()
        {
            if (this.preview != null)
            {
                this.preview.PreviewProcessingStatusChanged -= this.OnPreviewProcessingStatusChanged;
            }
        }

        private void RegisterOutputEvents()
        {
            if (this.output != null)
            {
                this.output.FeedbackValuesUpdated += this.OnFeedbackValuesUpdated;
                this.output.TargetProcessed += this.OnTargetProcessed;
            }
        }

        private void UnregisterOutputEvents()
        {
            if (this.output != null)
            {
                this.output.FeedbackValuesUpdated -= this.OnFeedbackValuesUpdated;
                this.output.TargetProcessed -= this.OnTargetProcessed;
                // Coordinates derived from the old output are no longer valid once it is detached.
                this.projectionContext.Invalidate();
            }
        }

        private void OnTargetProcessed(IMultiscaleOutput multiscaleOutput, uint scale, ICorrectionSettings sourceSettings, Rectangle region)
        {
            // Ignores late notifications from an output that is no longer the current one.
            if (this.output == multiscaleOutput)
            {
                this.RaiseTargetProcessed(multiscaleOutput, scale);

                lock (this.requestedScales)
                {
                    this.scalesToBeProcessed.Remove(scale);
                    // For example, if scales 1 and 4 were pending, processing 1 leaves {4}.
                    // Processing 4 empties the set and raises "not processing". A scale that was
                    // never pending is ignored by the Remove call, but it still raises the event
                    // if the set is already empty.
                    if (this.scalesToBeProcessed.Count == 0)
                    {
                       Log.Helper.UI().Debug("Finished processing {0} preview", this.name);
                        this.RaiseProcessingStatusChanged(false);
                    }
                }
            }
        }

        private void OnPreviewProcessingStatusChanged(bool isProcessing)
        {
            // Pending work is copied from the requested scales only when processing starts. A
            // "stopped" notice is forwarded as is and leaves the set unchanged.
            if (isProcessing)
            {
                lock (this.requestedScales)
                {
                    this.scalesToBeProcessed.Clear();
                    foreach (var scale in this.requestedScales)
                    {
                        this.scalesToBeProcessed.Add(scale);
                    }
                }
            }

            this.RaiseProcessingStatusChanged(isProcessing);
        }

        private void RaiseProcessingStatusChanged(bool isProcessing)
        {
            var handler = this.ProcessingStatusChanged;
            if (handler != null)
            {
                handler(isProcessing);
            }
        }

        private void ClearRequestedScales()
        {
            lock (this.requestedScales)
            {
                this.requestedScales.Clear();
            }
        }
    }
}
