namespace LandeZa.OpticsPro.CustomizationContext
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.CustomizationContext;
    using LandeZa.OpticsPro.Interfaces.Metadata;
    using LandeZa.OpticsPro.Interfaces.Preview;
    using PelveNex;
    using PelveNex.CorrectionEngine.Engine;
    using PelveNex.CorrectionEngine.Interfaces.Engine;
    using PelveNex.CorrectionEngine.Interfaces.Image;
    using PelveNex.CorrectionEngine.Metadata;
    using PostSharp.Patterns.Contracts;
    using PelveNex.DataBinding.Extensions;
    using PelveNex.Helpers;
    using PelveNex.Interfaces;
    using PelveNex.Logger;
    using PelveNex.Logger.Extension;
    using PelveNex.UI;
    using ImageRotation = LandeZa.OpticsPro.Interfaces.ImageRotation;
    using Region = PelveNex.CorrectionEngine.Engine.Region;

    /// <summary>
    /// The CustomizeContextThumbnailProvider class provides a thumbnail using a specific tool filter.
    /// </summary>
    public class CustomizeContextThumbnailProvider : ICustomizeContextThumbnailProvider
    {
        /// <summary> Service that provides the current customize context. </summary>
        private readonly ICustomizeContextService customizeContextService;

        /// <summary> Service that provides the previews of the current contextual item. </summary>
        private readonly IPreviewService previewService;

        /// <summary> Filter used to correct the thumbnail. </summary>
        private readonly ICorrectionFilter correctionFilter;

        /// <summary> Callback that computes the scale of the thumbnail from the size of the image. </summary>
        private readonly Func<Size, uint> computeScaleCallback;

        /// <summary> Callback that computes the roi of the thumbnail in function of the size of the image. </summary>
        private readonly Func<Size, ImageRotation, uint, Rectangle> computeRoiCallback;

        /// <summary> The solving priority of the thumbnail processing. </summary>
        private readonly int priority;

        /// <summary> Quality mode for the thumbnail processing. </summary>
        private readonly QualityMode qualityMode;

        /// <summary> The context currently associated with this thumbnail. </summary>
        private ICustomizeContextSource currentContextSource;

        /// <summary> The preview currently processing. </summary>
        private IPreview currentPreview;

        /// <summary> Scale of the processed thumbnail.</summary>
        private uint thumbnailScale;

        /// <summary> The correction group that is added to <see cref="currentPreview"/>. </summary>
        private ICorrectionGroup correctionGroup;

        /// <summary> The thumbnail output of the correction group. </summary>
        private IMultiscaleOutput output;

        /// <summary> The current settings hash of the context source. </summary>
        private long settingsHash = long.MaxValue;

        /// <summary> Is the thumbnail enabled ? </summary>
        private bool isEnabled = true;

        /// <summary> The rotation to apply to the displayed thumbnail. </summary>
        private ImageRotation displayRotation;

        /// <summary>True when object has been disposed.</summary>
        private bool disposed;

        /// <summary> The last processed region. </summary>
        private Rectangle lastProcessedRoi;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomizeContextThumbnailProvider"/> class.
        /// </summary>
        /// <param name="customizeContextService">Service that provides the current customize context.</param>
        /// <param name="previewService">Service that provides the previews of the current contextual item.</param>
        /// <param name="filter">Thumbnail filter.</param> 
        /// <param name="computeScaleCallback">The callback that computes the thumbnail scale from the size of the image.</param>
        /// <param name="computeRoiCallback">The callback that computes the thumbnail Roi.</param>
        /// <param name="priority">The priority of the thumbnail image processing. The higher, the more priority.</param>
        /// <param name="qualityMode">The quality mode the thumbnail image processing.</param> 
        public CustomizeContextThumbnailProvider(
            [NotNull] ICustomizeContextService customizeContextService,
            [NotNull] IPreviewService previewService,
            [NotNull] ICorrectionFilter filter,
            [NotNull] Func<Size, uint> computeScaleCallback,
            Func<Size, ImageRotation, uint, Rectangle> computeRoiCallback,
            int priority,
            QualityMode qualityMode)
        {
            this.customizeContextService = customizeContextService;
            this.previewService = previewService;
            this.correctionFilter = filter;
            this.priority = priority;
            this.qualityMode = qualityMode;
            this.computeScaleCallback = computeScaleCallback;
            this.computeRoiCallback = computeRoiCallback;

            // We must keep track of the context changed
            this.customizeContextService.CustomizeContextChanged += this.OnCustomizeContextChanged;
            // The source must be stored first, because HookToContext reads currentContextSource to
            // find the item and its size.
            this.UpdateContext(this.customizeContextService.Context);
            // If the context has no usable source, this does nothing and the provider waits for
            // the next CustomizeContextChanged.
            this.HookToContext();
        }

        /// <summary>
        /// Event called when a new processed image is available.
        /// </summary>
        public event NewImageAvailableEventHandler NewImageAvailable;

        /// <summary>
        /// Event thrown after a change in the processing status.
        /// </summary>
        public event ProcessingStatusChangedEventHandler ProcessingStatusChanged;

        /// <summary>
        /// Event called when the cCustomizeContext associated with this item changed.
        /// Parameter1 : The old context selected.
        /// Parameter2 : The new context selected.
        /// </summary>
        public event Action<ICustomizeContext, ICustomizeContext> CustomizeContextChanged;

        /// <summary>Fires when the rotation to apply to the displayed thumbnail changes.</summary>
        public event Action<ICustomizeContextThumbnailProvider> DisplayRotationChanged;

        /// <summary>
        /// Gets or sets a value indicating whether the thumbnail provider has to render image or not.
        /// Default is true.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }

            set
            {
                if (this.isEnabled != value)
                {
                    this.isEnabled = value;
                    // The output is touched only on a real change. If no output exists yet,
                    // SetupTarget applies the value later.
                    this.UpdateOuputActivation();
                }
            }
        }

        /// <summary>
        /// Gets the correction filter used to generate the image.
        /// </summary>
        public ICorrectionFilter CorrectionFilter 
        { 
            get
            {
                return this.correctionFilter;
            }
        }

        /// <summary>
        /// Gets a value indicating whether gets True whether the context group is hooked to the preview ; otherwise, false."/>.
        /// </summary>
        private bool IsHooked { get; set; }

        /// <summary>Gets or sets the rotation to apply to the displayed thumbnail. Default is not set, which means no rotation.</summary>
        public ImageRotation DisplayRotation
        {
            get
            {
                return displayRotation;
            }
            set
            {
                if (displayRotation != value)
                {
                    displayRotation = value;
                    // Raised only on a real change, so setting the same rotation again notifies
                    // nobody.
                    RaiseDisplayRotationChanged();
                }
            }
        }

        /// <summary> 
        /// Ask to the source to re-process. Useful when the callback returns another region for exemple.
        /// </summary>
        public void RequestRefresh()
        {
            if (IsEnabled && (currentPreview != null))
            {
                // Uses the output's current size, so a region change from the callback takes
                // effect without rebuilding the target.
                var region = ComputeProcessingRegion(output.OutputSize, this.thumbnailScale);
                output.SetRoi(this.thumbnailScale, region);
                // Setting the ROI alone does not start work. The context must be asked to process
                // again.
                this.customizeContextService.Context.RequestProcessing();
            }
        }

        /// <summary>
        /// Dispose the object
        /// </summary>
        public void Dispose()
        {
            // The flag is set before unsubscribing, so a context change already in flight returns
            // early and does not hook again.
            this.disposed = true;
            this.customizeContextService.CustomizeContextChanged -= this.OnCustomizeContextChanged;
            this.UnhookFromContext();
        }

        /// <summary>
        /// Converts the provider to a string.
        /// </summary>
        /// <returns>The converted provider.</returns>
        public override string ToString()
        {
            return this.correctionFilter.ToString();
        }
        
        /// <summary>
        /// Method called when the CustomizeContext changed.
        /// </summary>
        /// <param name="oldContext">The old selected context.</param>
        /// <param name="newContext">The new selected context.</param>
        private void OnCustomizeContextChanged(ICustomizeContext oldContext, ICustomizeContext newContext)
        {
            if (this.disposed)
            {
                return;
            }

            // In avalon context we have to dispatch the event since it can happens in the predecode thread (inside the dop core)
            SingletonProviderBase<DispatcherHelper, IDispatcherHelper>.Instance.DispatchSync(
                () =>
                    {
                        // The order is unhook, then switch source, then hook. This releases the
                        // old preview and correction group before a new one is requested for the
                        // new item.
                        this.UnhookFromContext();
                        this.UpdateContext(newContext);
                        this.HookToContext();
                    },
                System.Windows.Threading.DispatcherPriority.Normal);

            // Raised after the synchronous dispatch returns, so listeners see the provider already
            // re-hooked to the new context.
            this.RaiseCustomizeContextChanged(oldContext, newContext);
        }

        /// <summary>
        /// Updates the context and the group (with immediate refresh)
        /// </summary>
        /// <param name="context">The new context.</param>
        private void UpdateContext(ICustomizeContext context)
        {
            // Check if something changed
            if (context == null || context.Source == null || context.Source.AssociatedItem == null)
            {
                this.currentContextSource = null;
            }
            else
            {
                this.currentContextSource = context.Source;
            }
        }

        /// <summary>
        /// Hooks this object to the context using the previewservice.
        /// </summary>
        private void HookToContext()
        {
            // Processings are only performed if group is hooked to preview
            if (!this.IsHooked && this.currentContextSource != null)
            {
                IDopInputItem item = this.currentContextSource.AssociatedItem as IDopInputItem;

                // Items that are not IDopInputItem are skipped. So is any item with a
                // CannotProcessReason that lacks the UnsupportedRaw flag. Items flagged
                // UnsupportedRaw are still hooked and processed.
                if (item == null
                    || (item.CannotProcessReason != null
                        && (item.CannotProcessReason & CannotProcessReason.FormatsRawNotSupported) != CannotProcessReason.FormatsRawNotSupported))
                {
                    return;
                }

                // Get size to determine the scale of this thumbnail
                Size size;
                if (this.TryGetInputImageSize(this.currentContextSource, out size))
                {
                    // Setup current preview
                    this.currentPreview = this.previewService.GetPreview(
                        item, 
                        PreviewPriority.Normal);
                    this.correctionGroup = this.currentPreview.AddCorrectionGroup(
                        this.currentContextSource.SourceSettings,
                        this.correctionFilter,
                        this.qualityMode);

                    // Reports the preview's current state right away, so listeners don't wait for
                    // the first prepared or processed target.
                    this.RaiseProcessingStatusChanged(this.currentPreview.IsProcessing);

                    // This must be set before SetupTarget, which returns immediately when IsHooked
                    // is false.
                    this.IsHooked = true;

                    this.SetupTarget(size);
                }

                // Rotation is tracked even when no image size was found and no preview was set up.
                item.PropertyChanged += this.OnCurrentItemPropertyChanged;

                this.UpdateDisplayRotation(item);
            }
        }

        /// <summary> 
        /// Unhooks this object from the context, using the previewservie.
        /// </summary>
        private void UnhookFromContext()
        {
            IDopInputItem item = this.currentContextSource == null ? null : this.currentContextSource.AssociatedItem as IDopInputItem;
            if (item != null)
            {
                item.PropertyChanged -= this.OnCurrentItemPropertyChanged;
            }

            if (this.IsHooked)
            {
                // Cleanup output
                this.CleanupTarget();

                // Remove correction group
                this.currentPreview.RemoveCorrectionGroup(this.correctionGroup);
                this.previewService.ReleasePreview(currentPreview);

                this.currentPreview = null;
                // Resetting to long.MaxValue makes the next processed target count as new. After
                // re-hooking, the first image is then always raised.
                this.settingsHash = long.MaxValue;
                this.IsHooked = false;
            }
        }

        private void OnCurrentItemPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only Rotation changes matter here. Other item property changes are ignored.
            if (propertyChangedEventArgs.PropertyName == PropertyChangedExtension.GetPropertyNameFromExpression<IDopItem>(d => d.Rotation))
            {
                this.UpdateDisplayRotation(sender as IDopInputItem);
            }
        }
        
        /// <summary>
        /// Try to retrieve the image size from the context.
        /// </summary>
        /// <param name="source">The source from wich the value will be retrieved.</param>
        /// <param name="sourceSize">The image size.</param>
        /// <returns>True whether an image size was found, otherwise false.</returns>
        private bool TryGetInputImageSize(ICustomizeContextSource source, out Size sourceSize)
        {
            // Size.Empty is returned together with false whenever the item or width/height
            // metadata is missing.
            sourceSize = Size.Empty;

            if (source == null || source.AssociatedItem == null)
            {
                return false;
            }

            // Preload target image size
            IDopMetadataHolder metadataHolder = source.AssociatedItem.Source as IDopMetadataHolder;
            if (metadataHolder != null)
            {
                IDOPMetadata metadata = metadataHolder.Metadata;
                if (metadata != null && metadata.Width.HasValue && metadata.Height.HasValue)
                {
                    // The metadata dimensions are cast to int to build a System.Drawing.Size.
                    sourceSize = new Size((int)metadata.Width.Value, (int)metadata.Height.Value);
                    return true;
                }
            }

            return false;
        }
        
        /// <summary> Called to setup a target, which will compute the image at the desired scale. </summary>
        /// <param name="size">The size.</param>
        private void SetupTarget(Size size)
        {
            if (this.IsHooked)
            {
                this.thumbnailScale = this.computeScaleCallback(size);
                // The output is created in Cache mode at the computed scale. The priority given to
                // the constructor decides its ordering.
                this.output = this.correctionGroup.AddOutput(OutputMode.Cache, this.thumbnailScale, this.priority);
                // Size changes are subscribed before the ROI is set, so a size change that follows
                // can still recompute scale or ROI.
                this.output.OutputSizeChanged += this.OutputSizeChanged;
                this.SetTargetRoi(size, this.thumbnailScale);
                this.output.TargetProcessed += this.OnTargetProcessed;
                this.output.TargetPrepared += this.OnTargetPrepared;
                // A freshly created output takes on the current IsEnabled value. Disabling the
                // provider beforehand is therefore kept.
                this.UpdateOuputActivation();
            }
        }

        /// <summary> Called to clean up the target and remove its scale from the output. </summary>
        private void CleanupTarget()
        {
            if (this.output != null)
            {
                this.output.TargetProcessed -= this.OnTargetProcessed;
                this.output.TargetPrepared -= this.OnTargetPrepared;
                this.output.OutputSizeChanged -= this.OutputSizeChanged;
                // Only this provider's scale is removed. The output belongs to the correction
                // group and is not discarded here.
                this.output.RemoveScale(this.thumbnailScale);
            }
        }

        /// <summary> Called to update the output source's roi when needed. </summary>
        /// <param name="size">The size.</param>
        /// <param name="scale">The thumbnail scale.</param>
        private void SetTargetRoi(Size size, uint scale)
        {
            if (this.output != null)
            {
                this.output.SetRoi(scale, this.ComputeProcessingRegion(size, scale));
            }
        }

        /// <summary> Called to update the output activation when needed. </summary>
        private void UpdateOuputActivation()
        {
            if (this.output != null)
            {
                this.output.IsEnabled = this.IsEnabled;
            }
        }

        /// <summary>
        /// Called when the output size changed.
        /// </summary>
        /// <param name="multiscaleOutput">The multiscale output.</param>
        /// <param name="size">The new size.</param>
        private void OutputSizeChanged(
            IMultiscaleOutput multiscaleOutput,
            Size size)
        {
            // Recompute scale and roi whether size changed
            if (this.thumbnailScale != this.computeScaleCallback.Invoke(size))
            {
                this.CleanupTarget();
                this.SetupTarget(size);
            }
            else
            {
                this.SetTargetRoi(size, this.thumbnailScale);
            }
        }

        /// <summary>
        /// Called when target prepared.
        /// </summary>
        /// <param name="multiscaleOutput">The multiscale output.</param>
        /// <param name="scale">The scale.</param>
        /// <param name="sourceSettings">The source settings.</param>
        /// <param name="region">The region.</param>
        private void OnTargetPrepared(IMultiscaleOutput multiscaleOutput, uint scale, ICorrectionSettings sourceSettings, Rectangle region)
        {
            // The output can report targets for other scales. Only the thumbnail scale concerns
            // this provider.
            if (scale != this.thumbnailScale)
            {
                return;
            }

            // Only raice events
            if (region != this.lastProcessedRoi || this.settingsHash != sourceSettings.ComputeHash())
            {
                // There's a new image to update
                this.RaiseProcessingStatusChanged(true);
            }
        }

        /// <summary>
        /// Called when target processed.
        /// </summary>
        /// <param name="multiscaleOutput">The multiscale output.</param>
        /// <param name="scale">The scale.</param>
        /// <param name="sourceSettings">The source settings.</param>
        /// <param name="region">The region.</param>
        private void OnTargetProcessed(IMultiscaleOutput multiscaleOutput, uint scale, ICorrectionSettings sourceSettings, Rectangle region)
        {
            // Same filter as in OnTargetPrepared: events for other scales are ignored and do not
            // change the status.
            if (scale != this.thumbnailScale)
            {
                return;
            }

            long targetHash = sourceSettings.ComputeHash();
            // An image is raised only when the settings or the region changed since the last one.
            // Repeated notifications with the same hash and ROI produce no new image.
            if (this.settingsHash != targetHash || region != this.lastProcessedRoi)
            {
                // Hash and ROI are recorded before fetching the image. If GetImage returns null or
                // throws, the same settings and region are not retried on the next notification.
                this.settingsHash = targetHash;
                this.lastProcessedRoi = region;
                try
                {
                    // Get the thumbnail bitmap
                    ITargetImage currentTarget = multiscaleOutput.GetImage(this.thumbnailScale);
                    if (currentTarget == null)
                    {
                        return;
                    }

                    IImage sourceImage = currentTarget.Image;
                    if (sourceImage != null)
                    {
                        // The image may be shared with other consumers, so its Exif entries are
                        // written under a lock on the image itself.
                        lock (sourceImage)
                        {
                            // To be lite, we set only some entries important for the avalon display
                            sourceImage.Exif[ExifKey.ExifColorSpace] = 2; // Indicates Adobe RGB colorspace
                            sourceImage.Exif[ExifKey.LandeZaIsRaw] = false; // Indicates that the image is not raw
                        }

                        this.RaiseNewImageAvailable(this.currentContextSource, sourceImage, this.thumbnailScale, sourceSettings, region);
                    }
                }
                catch (Exception exception)
                {
                    // Failures are only logged. Processing status is still reported as finished
                    // below.
                    Log.Helper.OpticsPro().Warn(exception);
                }
            }

            // Always reported, even when no new image was raised, so a status of true from
            // OnTargetPrepared is always followed by false.
            this.RaiseProcessingStatusChanged(false);
        }

        /// <summary>
        /// Raises the new image available event.
        /// </summary>
        /// <param name="context">The context for which a new image was generated.</param>
        /// <param name="bitmap">Corrected image.</param>
        /// <param name="scale">Scale of the corrected image.</param>
        /// <param name="sourceSettings">Hash of the context settings that have produced the output image.</param>
        /// <param name="region">The region.</param>
        private void RaiseNewImageAvailable(ICustomizeContextSource context, IImage bitmap, uint scale, ICorrectionSettings sourceSettings, Rectangle region)
        {
            NewImageAvailableEventHandler h = this.NewImageAvailable;

            if (h != null)
            {
                h(context, bitmap, scale, region, sourceSettings);
            }
        }

        /// <summary>
        /// Raises the CustomizeContextChanged event.
        /// </summary>
        /// <param name="oldContext">The old selected context.</param>
        /// <param name="newContext">The new selected context.</param>
        private void RaiseCustomizeContextChanged(ICustomizeContext oldContext, ICustomizeContext newContext)
        {
            var h = this.CustomizeContextChanged;

            if (h != null)
            {
                // Listeners receive null as the new context when it has no source with an
                // associated item, matching what UpdateContext stored.
                h(oldContext, this.currentContextSource == null ? null : newContext);
            }
        }

        /// <summary>
        /// Raises the ProcessingStatusChanged event.
        /// </summary>
        /// <param name="processingStatus">The processing status.</param>
        private void RaiseProcessingStatusChanged(bool processingStatus)
        {
            ProcessingStatusChangedEventHandler h = this.ProcessingStatusChanged;

            if (h != null)
            {
                // Assumes currentContextSource is set whenever a listener exists. Every call site
                // runs while hooked to a source.
                var hash = this.currentContextSource.SourceSettings.ComputeHash();
                h(this.currentContextSource.AssociatedItem, hash, processingStatus);
            }
        }

        /// <summary> Computes the processing region. </summary>
        /// <param name="size">The size of the image.</param>
        /// <param name="scale">The current scale of the image.</param>
        /// <returns>The expected region.</returns>
        private IRegion ComputeProcessingRegion(Size size, uint scale)
        {
            if (this.computeRoiCallback != null)
            {
                // The display rotation is passed so the callback can choose the region in the
                // orientation the user sees.
                Rectangle val = this.computeRoiCallback.Invoke(size, displayRotation, scale);
                // An empty rectangle from the callback falls back to the full image, because a
                // zero-pixel ROI cannot be processed.
                if (!val.IsEmpty)
                {
                    var region = new Region(val);
                    return region;
                }
                else
                { 
                    // 0 px Roi doesnt work.
                    return Region.FullRoi;
                }
            }

            // Without a ROI callback, the whole image is always processed.
            return Region.FullRoi;
        }
         
        /// <summary> Updates the display rotation by using the provided item.</summary>
        /// <param name="item">The item.</param>
        private void UpdateDisplayRotation(IDopInputItem item)
        {
            DisplayRotation = RotationHelper.Instance.ComputeItemRotation(item);
        }

        /// <summary>Raises the <see cref="DisplayRotationChanged"/> event.</summary>
        private void RaiseDisplayRotationChanged()
        {
            var h = DisplayRotationChanged;
            if (h != null)
            {
                h(this);
            }
        }
    }
}
