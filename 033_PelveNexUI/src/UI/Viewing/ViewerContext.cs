/*
 * Coordinates the image previews of a viewer: a corrected item, a reference item it is compared
 * with, and an intermediate item that shows a tool's filter applied over the corrected image. Each
 * ViewerItem holds a preview from the preview service. Correction groups are added to that
 * preview, each looked up by correction settings plus a filter, and include a low-quality group
 * that feeds the thumbnail. Callers set items, either directly or through a customize-context
 * change, then request scales and regions of interest through the Add...PreviewScale methods,
 * which set a pending flag, and finally call StartProcessing to run the work. Each item's
 * PreviewLock guards changes to its preview, and setting both items is marshalled synchronously
 * onto the dispatcher thread.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.Preview;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using PelveNex.CorrectionEngine.Engine;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.Logger.Extension;
using PelveNex.UI.UI.ZoomManager;
using IRegion = PelveNex.CorrectionEngine.Interfaces.Engine.IRegion;
using Region = PelveNex.CorrectionEngine.Engine.Region;
using Size = System.Drawing.Size;
using ServiceLocator = PelveNex.Extensibility.ServiceLocatorHelperExtension;
using Settings = PelveNex.UI.Properties.Settings;

namespace PelveNex.UI.UI.Viewing
{
    /// <summary>
    /// Exposes the three ViewerItems and their multiscale outputs, and is passed to the thumbnail
    /// service as the subject of thumbnail requests.
    /// </summary>
    public class ViewerContext : IHasThumbnail, IDisposable
    {
        /// <summary>
        /// Receives the error text, or null when the error state is cleared.
        /// </summary>
        public delegate void PreviewErrorHandler(string message);

        #region Constants

        /// <summary>
        /// Minimum size handed to GetOptimalScale when choosing the scale of a low-quality
        /// thumbnail group.
        /// </summary>
        public const           int                         LowScaleMinSize                     = 300;
        /// <summary>
        /// Priorities handed to AddOutput for each kind of output; the reference value sits far
        /// below the other two.
        /// </summary>
        private const          int                         IntermediatePreviewProcessingPriority = 1;
        private const          int                         CorrectedPreviewProcessingPriority  = 0;
        private const          int                         ReferencePreviewProcessingPriority  = -25;
        /// <summary>
        /// Groups are found by settings plus filter, so the low-scale groups use their own filter
        /// objects, the reference one being a clone of ReferenceFilter.
        /// </summary>
        public static readonly ICorrectionFilter           LowScaleCorrectedFilter             = new HistogramEnabledCorrectionFilter();
        /// <summary>
        /// Fallback used by CleanupLowScalePreview and GetLowScalePreview when they receive no
        /// filter.
        /// </summary>
        private static readonly ICorrectionFilter           EmptyFilter                         = new EmptyCorrectionFilter("EmptyFilter");
        private static readonly ICorrectionFilter           DefaultFilter                       = new EmptyCorrectionFilter("DefaultFilter");
        private static readonly ICorrectionFilter           ReferenceFilter                     = new EmptyCorrectionFilter("Comparison");
        private static readonly ICorrectionFilter           LowScaleReferenceFilter             = (ICorrectionFilter)ReferenceFilter.Clone();
        /// <summary>
        /// Resolved once through the service locator when the type is first used, and shared by
        /// every instance.
        /// </summary>
        private static readonly ICustomizeContextService    CustomizeContextService             = ServiceLocator.ServiceLocator(Services.Helper).GetService<ICustomizeContextService>();
        private static readonly IPresetManager              PresetManager                       = ServiceLocator.ServiceLocator(Services.Helper).GetModule<IPresetManager>();
        private static readonly IPreviewService             PreviewService                      = ServiceLocator.ServiceLocator(Services.Helper).GetService<IPreviewService>();
        #endregion

        #region Fields

        private readonly IThumbnailService   thumbnailService;
        private readonly IDispatcherHelper   dispatcherHelper;
        private readonly ICorrectionSettingsService correctionSettingsService;
        private readonly IZoomManagerController      zoomManagerController;

        /// <summary>
        /// Set when a new scale or region was requested or the reference changed; StartProcessing
        /// returns at once while it is false.
        /// </summary>
        private bool            needProcessing;
        /// <summary>
        /// UI culture captured on the dispatcher thread; restored onto whichever thread reports a
        /// corrected preview error before the message is raised.
        /// </summary>
        private CultureInfo     currentCultureInfo;

        // Intermediate preview data.
        private ICorrectionFilter    intermediateLowScaleCorrectionFilter;
        /// <summary>
        /// Null whenever no tool filter is active; HasIntermediatePreview reads this.
        /// </summary>
        private ICorrectionFilter    intermediatePreviewFilter;
        /// <summary>
        /// Non-null only while a tool group exists; SetToolPreviewFilter ignores every call until
        /// ClearToolPreviewFilter removes it.
        /// </summary>
        private ICorrectionGroup     intermediateFilteredCorrectionGroup;
        #endregion

        #region Construction and destruction

        /// <summary>
        /// Validates the three dependencies, creates the three items, subscribes to
        /// customize-context changes (undone in Dispose) and captures the UI culture.
        /// </summary>
        public ViewerContext(ICorrectionSettingsService correctionSettingsService,
                             IThumbnailService thumbnailService,
                             IZoomManagerController zoomManagerController)
        {
            if (correctionSettingsService == null)
                throw new ArgumentNullException("correctionSettingsService");
            if (thumbnailService == null)
                throw new ArgumentNullException("thumbnailService");
            if (zoomManagerController == null)
                throw new ArgumentNullException("zoomManagerController");

            this.thumbnailService        = thumbnailService;
            this.zoomManagerController   = zoomManagerController;
            this.correctionSettingsService = correctionSettingsService;

            ReferenceItem  = new ViewerItem("Reference", correctionSettingsService);
            CorrectedItem  = new ViewerItem("Corrected", correctionSettingsService);
            IntermediateItem = new ViewerItem("Intermediate", correctionSettingsService);

            CustomizeContextService.CustomizeContextChanged += OnCustomizeContextChanged;

            dispatcherHelper = DispatcherHelper.Instance;

            // DispatchSync makes the captured culture that of the dispatcher thread, not of the
            // thread building this object.
            dispatcherHelper.DispatchSync(() =>
            {
                currentCultureInfo = Thread.CurrentThread.CurrentUICulture;
            }, System.Windows.Threading.DispatcherPriority.Normal);
        }
        #endregion

        #region Events

        /// <summary>
        /// Raised with true when StartProcessing begins, with false when the corrected item is
        /// released, and relayed from CorrectedItem's own status changes.
        /// </summary>
        public event Action<bool> ProcessingStatusChanged;

        public event PreviewErrorHandler CorrectedPreviewError;

        /// <summary>
        /// Carries the new tool filter, or null after it is cleared.
        /// </summary>
        public event Action<ICorrectionFilter> PreviewToolFilterChanged;
        #endregion

        #region Properties

        public virtual ViewerItem ReferenceItem { get; private set; }
        public ViewerItem IntermediateItem { get; private set; }
        public ViewerItem CorrectedItem { get; private set; }

        // Returns the preview filter used to intermediate corrections. null if no preview is available.
        public ICorrectionFilter IntermediatePreviewFilter
        {
            get { return intermediatePreviewFilter; }
        }

        public bool HasIntermediatePreview
        {
            get { return intermediatePreviewFilter != null; }
        }

        public string ProcessingError { get; private set; }

        /// <summary>
        /// Once true, StartProcessing does nothing even if a scale request is pending.
        /// </summary>
        public bool LoadImageFailed
        {
            get { return CorrectedItem.Preview != null && CorrectedItem.Preview.PreviewException != null; }
        }

        public string ReferenceInfoTag
        {
            get
            {
                // Null when there is no valid reference; when reference and corrected are the same
                // item the label is the as-shot one, chosen by the saved crop preference,
                // otherwise the reference item's name.
                if (!ReferenceItem.IsValid())
                    return null;
                if (ReferenceItem.Item == CorrectedItem.Item)
                {
                    return Settings.Default.ComparisonWithCrop ? Properties.Resources.AsShotWithCrop : Properties.Resources.AsShot;
                }
                return ReferenceItem.Item.Name;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Marks processing as needed only when AddPreviewScale reports a real change; nothing is
        /// processed until StartProcessing is called.
        /// </summary>
        public void AddCorrectedPreviewScale(uint scale, Rect rect)
        {
            if (AddPreviewScale(scale, rect, CorrectedItem, OutputMode.Color, CorrectedPreviewProcessingPriority, DefaultFilter))
                needProcessing = true;
        }

        public void AddReferencePreviewScale(uint scale, Rect rect)
        {
            if (AddPreviewScale(scale, rect, ReferenceItem, OutputMode.Color, ReferencePreviewProcessingPriority, ReferenceFilter))
                needProcessing = true;
        }        

        /// <summary>
        /// Removes every scale from 0 through LowestScale on the corrected color output; does
        /// nothing without a preview or settings.
        /// </summary>
        public void ClearCorrectedPreviewScales()
        {
            if (CorrectedItem.Preview == null || CorrectedItem.CorrectionSettings == null)
                return;

            var output = CorrectedItem.Preview.GetCorrectionGroup(CorrectedItem.CorrectionSettings, DefaultFilter)[OutputMode.Color];
            for (uint i = 0; i <= output.LowestScale; ++i)
            {
                output.RemoveScale(i);
            }
        }

        public IMultiscaleOutput GetCorrectedPreviewOutput()
        {
            return GetPreviewOutput(CorrectedItem, OutputMode.Color, null, DefaultFilter);
        }

        /// <summary>
        /// While a tool filter is active this returns the tool group's output; otherwise the forced
        /// group is null and the corrected default output is returned.
        /// </summary>
        public IMultiscaleOutput GetToolCorrectedPreviewOutput()
        {
            return GetPreviewOutput(CorrectedItem, OutputMode.Color, intermediateFilteredCorrectionGroup, DefaultFilter);
        }

        public IMultiscaleOutput GetReferencePreviewOutput()
        {
            return GetPreviewOutput(ReferenceItem, OutputMode.Color, null, ReferenceFilter);
        }

        /// <summary>
        /// Thumbnail outputs come from the low-quality groups built by SetupLowScalePreview; each
        /// returns null when the item has no preview.
        /// </summary>
        public IMultiscaleOutput GetThumbnailCorrectedPreviewOutput()
        {
            return GetLowScalePreview(CorrectedItem, OutputMode.Color, LowScaleCorrectedFilter);
        }

        public IMultiscaleOutput GetThumbnailReferencePreviewOutput()
        {
            return GetLowScalePreview(ReferenceItem, OutputMode.Color, LowScaleReferenceFilter);
        }

        public IMultiscaleOutput GetThumbnailIntermediatePreviewOutput()
        {
            // If no tool filter was ever set the filter field is null and GetLowScalePreview falls
            // back to EmptyFilter.
            return GetLowScalePreview(CorrectedItem, OutputMode.Color, intermediateLowScaleCorrectionFilter);
        }

        public void ChangeReferencePreviewItem(IDopItem item, bool withCrop)
        {
            // The reference can only be swapped once a corrected item exists; processing is marked
            // as needed but left to StartProcessing.
            if (!CorrectedItem.IsValid())
                throw new InvalidOperationException("Can't change reference preview item before corrected preview item is set");

            SetReferencePreviewItem(item, withCrop);
            needProcessing = true;
        }

        public void SetReferenceAndCorrectedPreviewItem(IDopItem referenceItem, IDopItem correctedItem, ICorrectionSettings correctionSettings)
        {
            // Runs synchronously on the dispatcher under the corrected item's lock. The reference
            // is set first, the old corrected preview is released (unhooking its handlers), then
            // the new default and low-scale groups are built, and only then are handlers attached,
            // so each preview gets them once. Passing nulls clears both items.
            dispatcherHelper.DispatchSync(() =>
                                          {
                                              lock (CorrectedItem.PreviewLock)
                                              {
                                                  SetReferencePreviewItem(referenceItem, Settings.Default.ComparisonWithCrop);

                                                  ReleaseCorrectedPreviewItem();
                                                  SetPreviewItem(correctedItem, correctionSettings, CorrectedItem, OutputMode.Color, DefaultFilter);
                                                  SetupLowScalePreview(CorrectedItem, OutputMode.Color, LowScaleCorrectedFilter, CorrectedPreviewProcessingPriority);

                                                  // SetPreviewItem can leave Preview null when the
                                                  // service returns none; no handlers are attached
                                                  // then.
                                                  if (CorrectedItem.Preview != null)
                                                  {
                                                      CorrectedItem.ProcessingStatusChanged += OnProcessingStatusChanged;

                                                      CorrectedItem.Preview.PreviewError += OnCorrectedPreviewError;
                                                  }
                                                  
                                              }
                                          }, System.Windows.Threading.DispatcherPriority.Normal);
        }

        /// <summary>
        /// Cancels any running preview token before the default group is released and the low-scale
        /// group removed.
        /// </summary>
        public void ReleaseReferencePreviewItem()
        {
            lock (ReferenceItem.PreviewLock)
            {
                CancelProcessingItemPreview(ReferenceItem);
                ReleasePreviewItem(ReferenceItem, OutputMode.Color, ReferenceFilter);
                CleanupLowScalePreview(ReferenceItem, LowScaleReferenceFilter);
            }
        }

        /// <summary>
        /// The error and any tool filter are cleared first because the tool group lives in the
        /// corrected preview that is about to be released.
        /// </summary>
        public void ReleaseCorrectedPreviewItem()
        {
            lock (CorrectedItem.PreviewLock)
            {
                ClearProcessingError();
                CancelProcessingItemPreview(CorrectedItem);
                ClearToolPreviewFilter();

                // Handlers are detached before the preview is returned to the service, and
                // listeners are told processing has stopped.
                if (CorrectedItem.Preview != null)
                {
                    CorrectedItem.ProcessingStatusChanged -= OnProcessingStatusChanged;
                    CorrectedItem.Preview.PreviewError -= OnCorrectedPreviewError;
                    OnProcessingStatusChanged(false);
                }
                ReleasePreviewItem(CorrectedItem, OutputMode.Color, DefaultFilter);
                CleanupLowScalePreview(CorrectedItem, LowScaleCorrectedFilter);

                OnProcessingStatusChanged(false);
            }
        }

        // Set the preview filter used to intermediate corrections. If called with filter=null, then reset the filter to null.
        public void SetToolPreviewFilter(ICorrectionFilter filter)
        {
            lock (CorrectedItem.PreviewLock)
            {
                // Without a usable corrected preview nothing happens, not even the change event.
                if (CorrectedItem.Preview == null || CorrectedItem.Preview.PreviewException != null)
                    return;

                // A second call, including one with null, is ignored while a tool group exists;
                // only ClearToolPreviewFilter removes it.
                if (intermediateFilteredCorrectionGroup != null)
                    return;

                intermediatePreviewFilter = filter;

                // With a null filter only the field is reset and the change event raised with
                // null.
                if (intermediatePreviewFilter != null)
                {
                    // The intermediate item shares the corrected item's preview and source item;
                    // only its correction group differs.
                    IntermediateItem.Preview = CorrectedItem.Preview;
                    IntermediateItem.Item = CorrectedItem.Item;

                    // The clone gives the low-quality thumbnail group a filter object of its own,
                    // separate from the default-quality tool group.
                    intermediateLowScaleCorrectionFilter = intermediatePreviewFilter.Clone() as ICorrectionFilter;
                    intermediateFilteredCorrectionGroup = CorrectedItem.Preview.AddCorrectionGroup(CorrectedItem.CorrectionSettings,
                                                                                                   intermediatePreviewFilter,
                                                                                                   QualityMode.Default);

                    // Later scale additions and removals on the corrected output are mirrored onto
                    // the tool group by PreviewOutputScaleChanged.
                    var output = CorrectedItem.Preview.GetCorrectionGroup(CorrectedItem.CorrectionSettings, DefaultFilter)[OutputMode.Color];
                    output.ScaleChanged += PreviewOutputScaleChanged;

                    var outputFiltered = intermediateFilteredCorrectionGroup[OutputMode.Color];
                    outputFiltered.OutputSizeChanged += IntermediateItem.RaisePreviewSizeChanged;
                    outputFiltered.FeedbackValuesUpdated += IntermediateItem.OnFeedbackValuesUpdated;

                    // Copies each scale currently on the corrected output to the tool group with a
                    // full-image region; for example, with LowestScale 5 and only scales 2 and 4
                    // present, the tool group gets scales 2 and 4.
                    for (uint i = 0; i <= output.LowestScale; ++i)
                    {
                        if (output.HasScale(i))
                        {
                            intermediateFilteredCorrectionGroup.AddOutput(OutputMode.Color, i, IntermediatePreviewProcessingPriority);
                            intermediateFilteredCorrectionGroup[OutputMode.Color].SetRoi(i, Region.FullRoi);
                        }
                    }

                    SetupLowScalePreview(CorrectedItem, OutputMode.Color, intermediateLowScaleCorrectionFilter, IntermediatePreviewProcessingPriority);
                    // Processing is requested through the active customize context rather than a
                    // preview token.
                    StartProcessingWithCustomizeContext(CorrectedItem);

                    // The cast throws if the source does not implement IDopMetadataHolder; a
                    // missing width or height becomes 0 in the size announced for the intermediate
                    // item.
                    var metadataHolder = (IDopMetadataHolder)CorrectedItem.Item.Source;
                    IntermediateItem.RaisePreviewSizeChanged(outputFiltered, new Size((int)metadataHolder.Metadata.Width.GetValueOrDefault(), (int)metadataHolder.Metadata.Height.GetValueOrDefault()));
                }
                RaisePreviewToolFilterChanged(filter);
            }
        }

        public void StartProcessing()
        {
            // Returns while nothing is pending, and leaves the flag set when the corrected image
            // failed to load.
            if (!needProcessing)
                return;

            if (LoadImageFailed)
                return;

            // Cleared before the work starts, so a request made during processing sets it again
            // for the next call.
            needProcessing = false;

            OnProcessingStatusChanged(true);

            // A separate reference preview is processed through its own token; when both items
            // share one preview, only the customize-context request is made.
            if (ReferenceItem.Preview != CorrectedItem.Preview)
                StartProcessingWithPreview(ReferenceItem);

            StartProcessingWithCustomizeContext(CorrectedItem);
        }

        public void ClearToolPreviewFilter()
        {
            lock (CorrectedItem.PreviewLock)
            {
                // Cancels corrected processing, removes the tool thumbnail group and the tool
                // group, and detaches the handlers added in SetToolPreviewFilter.
                if (intermediateFilteredCorrectionGroup != null)
                {
                    if (CorrectedItem.Preview != null)
                    {
                        CorrectedItem.Preview.Cancel();
                    }
                    CleanupLowScalePreview(CorrectedItem, intermediateLowScaleCorrectionFilter);

                    var output = CorrectedItem.Preview.GetCorrectionGroup(CorrectedItem.CorrectionSettings, DefaultFilter)[OutputMode.Color];
                    output.ScaleChanged -= PreviewOutputScaleChanged;

                    intermediateFilteredCorrectionGroup[OutputMode.Color].FeedbackValuesUpdated -= IntermediateItem.OnFeedbackValuesUpdated;

                    CorrectedItem.Preview.RemoveCorrectionGroup(intermediateFilteredCorrectionGroup);
                    intermediatePreviewFilter = null;
                    intermediateFilteredCorrectionGroup = null;

                    // The intermediate size is reset to zero, and the corrected size is announced
                    // as zero and then as the actual output size.
                    IntermediateItem.RaisePreviewSizeChanged(output, default(Size));
                    CorrectedItem.RaisePreviewSizeChanged(output, default(Size));
                    CorrectedItem.RaisePreviewSizeChanged(output, output.OutputSize);

                    // The customize context of the corrected item's source is asked to process
                    // again so the unfiltered view is rebuilt.
                    var source = CustomizeContextService.GetDopItemSource(CorrectedItem.Item);
                    if (source != null)
                    {
                        var customizeContext = CustomizeContextService.GetContext(source);
                        if (customizeContext != null)
                            customizeContext.RequestProcessing();                    
                    }
                }
            }
            // Raised with null even when no tool group was active.
            RaisePreviewToolFilterChanged(null);
        }

        public IThumbnail GetThumbnail()
        {
            return thumbnailService.GetThumbnail(this);
        }

        public void Dispose()
        {
            // Unsubscribing first keeps a late context change from setting items again while they
            // are being released; the corrected item is released before the reference.
            CustomizeContextService.CustomizeContextChanged -= OnCustomizeContextChanged;

            ReleaseCorrectedPreviewItem();
            ReleaseReferencePreviewItem();
        }
        #endregion

        #region private method

        private IMultiscaleOutput GetPreviewOutput(ViewerItem item, OutputMode mode, ICorrectionGroup forcedCorrectionGroup, ICorrectionFilter filter)
        {
            // Null when the item lacks a preview or settings, or no group matches; a forced group
            // takes the place of the lookup.
            if (item.Preview == null || item.CorrectionSettings == null)
                return null;

            var correctionGroup = forcedCorrectionGroup ?? item.Preview.GetCorrectionGroup(item.CorrectionSettings, filter);
            return correctionGroup == null ? null : correctionGroup[mode];
        }

        private bool AddPreviewScale(uint scale, Rect rect, ViewerItem item, OutputMode mode, int processingPriority, ICorrectionFilter filter)
        {
            if (item.Preview == null || item.CorrectionSettings == null)
                return false;

            // The requested scale is clamped to what the item's preview size allows before
            // anything is added.
            scale = EngineScalesHelper.Instance.RestrictScaleFromOutputSize(item.PreviewSize, scale);

            var correctionGroup = item.Preview.GetCorrectionGroup(item.CorrectionSettings, filter);
            var output = correctionGroup.AddOutput(mode, scale, processingPriority);
            // The item records which scale this output requested, and entries for the other scales
            // are removed in the loop below.
            item.AddRequestedScale(output, scale);

            // Declared null first so the lambda can refer to itself and unsubscribe; it fires
            // once, and the recursive call registers a fresh handler.
            OutputSizeChangedHandler handler = null;
            handler = (multiscaleOutput, size) =>
            {
                multiscaleOutput.OutputSizeChanged -= handler;
                var scaleInner = EngineScalesHelper.Instance.RestrictScaleFromOutputSize(size, multiscaleOutput.LowestScale);
                // On a size change the region is recomputed from the current zoom manager for the
                // new size and the item's rotation, replacing the rect given by the caller.
                rect = zoomManagerController.CurrentZoomManager.GetViewportRegionOfInterest(new System.Windows.Size(size.Width, size.Height), RotationHelper.Instance.ComputeItemRotationInDegrees(item.Item), true);
                AddPreviewScale(scaleInner, rect, item, mode, processingPriority, filter);
            };
            output.OutputSizeChanged += handler;

            // Every other scale from 0 through LowestScale is removed with a delay, leaving only
            // the target scale on this output.
            for (uint i = 0; i <= output.LowestScale; ++i)
            {
                if (i != scale)
                {
                    correctionGroup[mode].RemoveScaleDelayed(i);
                    item.RemoveRequestedScale(output, i);
                }
            }

            // Math.Round rounds halves to even, so a rect of (10.4, 0, 799.6, 600.5) becomes (10,
            // 0, 800, 600).
            var rectangle = new Rectangle((int)Math.Round(rect.X), (int)Math.Round(rect.Y), (int)Math.Round(rect.Width), (int)Math.Round(rect.Height));
            // A rect at the origin that matches the output size exactly becomes FullRoi instead of
            // a specific region.
            IRegion roi = rectangle.X == 0 && rectangle.Y == 0 && rectangle.Width == output.OutputSize.Width && rectangle.Height == output.OutputSize.Height ? Region.FullRoi : new Region(rectangle);

            var oldRoi = output.GetRoi(scale);
            if (oldRoi != null)
            {
                // No change when the old and new regions are both empty.
                if (oldRoi.IsEmpty && roi.IsEmpty)
                    return false;
                if (!oldRoi.IsEmpty && !roi.IsEmpty)
                {
                    var oldRect = oldRoi.GetRect(0);
                    var newRect = roi.GetRect(0);
                    // Only the first rectangle of each region is compared; for example, old
                    // (0,0,800,600) contains new (100,100,200,200), so false is returned and no
                    // processing is flagged.
                    if (oldRect == newRect || oldRect.Contains(newRect))
                        return false;
                }
            }

            // Any other case stores the new region and reports a change.
            output.SetRoi(scale, roi);
            return true;
        }

        private void SetReferencePreviewItem(IDopItem newRefItem, bool withCrop)
        {
            lock (ReferenceItem.PreviewLock)
            {
                ICorrectionSettings refItemSetting = null;

                // The current reference is released first, which also unhooks its delete handler.
                ReleaseReferencePreviewItem();

                if (newRefItem != null)
                {
                    // Output items are compared with the no-correction preset. Other items use the
                    // active context's source settings when a context exists, otherwise the item's
                    // own settings, wrapped with the crop flag.
                    bool isDopOutputItem = newRefItem is IDopOutputItem;
                    if (newRefItem is IDopOutputItem)
                    {
                        refItemSetting = PresetManager.NoCorrectionPreset.CorrectionSettings;
                    }
                    else
                    {
                        refItemSetting = CustomizeContextService.Context != null ? CustomizeContextService.Context.Source.SourceSettings : newRefItem.Settings;
                        refItemSetting = new ComparisonCorrectionSettings(refItemSetting, correctionSettingsService, withCrop);
                    }
                    // The crop preference is saved only for items that are not output items.
                    if (!isDopOutputItem)
                    {
                        Settings.Default.ComparisonWithCrop = withCrop;
                        Settings.Default.Save();
                    }

                    // On deletion the reference falls back to the corrected item, or both are
                    // cleared.
                    newRefItem.ItemDeleted += ReferenceItemDeleted;
                }

                // With a null item the settings stay null, and SetPreviewItem stores null and
                // announces the change.
                SetPreviewItem(newRefItem, refItemSetting, ReferenceItem, OutputMode.Color, ReferenceFilter);
                SetupLowScalePreview(ReferenceItem, OutputMode.Color, LowScaleReferenceFilter, ReferencePreviewProcessingPriority);
            }
        }

        /// <summary>
        /// Builds the low-quality thumbnail group. It picks the optimal scale for the group's
        /// output size with LowScaleMinSize as the minimum, clamps it, keeps only that scale with a
        /// full-image region, and rebuilds itself through a one-shot handler whenever the output
        /// size changes. Without an item or preview it does nothing.
        /// </summary>
        private void SetupLowScalePreview(ViewerItem item, OutputMode mode, ICorrectionFilter filter, int priority)
        {
            if (item.Item == null || item.Preview == null)
                return;

            var correctionGroup = item.Preview.AddCorrectionGroup(item.CorrectionSettings, filter, QualityMode.LowQuality);

            var size = correctionGroup[mode].OutputSize;
            var scale = EngineScalesHelper.Instance.GetOptimalScale(size, 0, LowScaleMinSize);
            scale = EngineScalesHelper.Instance.RestrictScaleFromOutputSize(size, scale);

            var output = correctionGroup.AddOutput(mode, scale, priority);

            OutputSizeChangedHandler outputSizeChangedHandler = null;
            outputSizeChangedHandler = (multiscaleOutput, size1) =>
            {
                multiscaleOutput.OutputSizeChanged -= outputSizeChangedHandler;
                SetupLowScalePreview(item, mode, filter, priority);
            };
            output.OutputSizeChanged += outputSizeChangedHandler;

            for (uint i = 0; i <= output.LowestScale; ++i)
            {
                if (i != scale)
                    output.RemoveScale(i);
            }

            output.SetRoi(scale, Region.FullRoi);
        }

        /// <summary>
        /// Removes the group matching the item's settings and the filter, with EmptyFilter standing
        /// in for null.
        /// </summary>
        private void CleanupLowScalePreview(ViewerItem item, ICorrectionFilter filter=null)
        {
            if (item.Preview == null) 
                return;

            if (filter == null)
                filter = EmptyFilter;
            var correctionGroup = item.Preview.GetCorrectionGroup(item.CorrectionSettings, filter);
            
            item.Preview.RemoveCorrectionGroup(correctionGroup);
        }

		/// <summary>
		/// Same lookup as CleanupLowScalePreview, returning the group's output for the mode, or
		/// null when the preview or group is missing.
		/// </summary>
		private IMultiscaleOutput GetLowScalePreview(ViewerItem item, OutputMode mode, ICorrectionFilter filter = null)
		{
			if (item.Preview == null)
				return null;

		    if (filter == null)
                filter = EmptyFilter;
			var correctionGroup = item.Preview.GetCorrectionGroup(item.CorrectionSettings, filter);
			return correctionGroup == null ? null : correctionGroup[mode];
		}

		private void SetPreviewItem(IDopItem newItem, ICorrectionSettings settings, ViewerItem item, OutputMode mode, ICorrectionFilter filter)
        {
            // The item and settings are stored even when null, and the old item is kept for the
            // change event.
            var oldItem = item.Item;
            item.Item = newItem;
            item.CorrectionSettings = settings;

            if (item.Item != null)
            {
                item.Preview = PreviewService.GetPreview(item.Item, PreviewPriority.Normal);

                // When the service returns no preview, the method returns here and
                // PreviewItemChanged is not raised.
                if (item.Preview == null)
                    return;
                var correctionGroup = item.Preview.AddCorrectionGroup(item.CorrectionSettings, filter, QualityMode.Default);

                item.Output = correctionGroup[mode];

                // The size comes from the quick preview's full size when one exists, otherwise
                // from the output size.
                var quickPreview = item.Preview.QuickPreview;
                if (quickPreview != null)
                {
                    quickPreview.ImageUpdated += QuickPreviewUpdated;
                    item.RaisePreviewSizeChanged(item.Output, quickPreview.FullSize);
                }
                else
                {
                    item.RaisePreviewSizeChanged(item.Output, item.Output.OutputSize);
                }

                // This runs for the reference item too, so its load state also sets
                // ProcessingError through the corrected error event.
                if (item.Preview.PreviewException != null)
                {
                    RaiseCorrectedPreviewErrorEvent(item.Preview.PreviewException.Message);
                }
                else
                {
                    RaiseCorrectedPreviewErrorEvent(null);
                }
            }

            item.RaisePreviewItemChanged( oldItem, item.Item);
        }

        /// <summary>
        /// Subscribed for both the corrected and the reference quick previews, yet it always
        /// signals the corrected item at scale 0.
        /// </summary>
        private void QuickPreviewUpdated(IQuickPreview quickpreview)
        {
            // force update thumbnail
            CorrectedItem.RaisePreviewAvailable(CorrectedItem.Output, 0);
        }

        private void ReleasePreviewItem(ViewerItem item, OutputMode mode, ICorrectionFilter filter)
        {
            // A null item throws, an invalid item is a no-op, and a valid item is expected to have
            // a preview.
            if (item == null)
                throw new NullReferenceException("item");

            if (!item.IsValid())
                return;

            if (item.Preview == null)
                throw new NullReferenceException("item.Preview");

            var correctionGroup = item.Preview.GetCorrectionGroup(item.CorrectionSettings, filter);

            if (correctionGroup != null)
            {
                var output = correctionGroup[mode];
                if (output == null)
                    throw new NullReferenceException("output");

                // All scales are removed and a zero size is announced before the quick-preview and
                // delete handlers are unhooked.
                for (uint i = 0; i <= output.LowestScale; ++i)
                {
                    output.RemoveScale(i);
                }
                item.RaisePreviewSizeChanged(output, new Size(0, 0));
            }

            var quickPreview = item.Preview.QuickPreview;
            if (quickPreview != null)
            {
                quickPreview.ImageUpdated -= QuickPreviewUpdated;
            }

            if (item.Item != null)
            {
                item.Item.ItemDeleted -= ReferenceItemDeleted;
            }
            // The preview is returned to the service and cleared; item.Item itself is left in
            // place, and settings are disposed when they implement IDisposable.
            PreviewService.ReleasePreview(item.Preview);

            item.Preview = null;
            (item.CorrectionSettings as IDisposable)?.Dispose();
        }

        /// <summary>
        /// Subscribed only while a tool group exists. An added scale is copied with a full-image
        /// region at corrected priority, and any other mode removes that scale with a delay.
        /// </summary>
        private void PreviewOutputScaleChanged(ScaleChangedMode mode, uint scale)
        {
            if (mode == ScaleChangedMode.Added)
            {
                intermediateFilteredCorrectionGroup.AddOutput(OutputMode.Color, scale, CorrectedPreviewProcessingPriority);
                intermediateFilteredCorrectionGroup[OutputMode.Color].SetRoi(scale, Region.FullRoi);
            }
            else
                intermediateFilteredCorrectionGroup[OutputMode.Color].RemoveScaleDelayed(scale);
        }

        private void RaisePreviewToolFilterChanged(ICorrectionFilter filter)
        {
            var handler = PreviewToolFilterChanged;
            if (handler != null)
            {
                handler(filter);
            }
        }

        private void ReferenceItemDeleted(IDopItem deletedItem)
        {
            // Runs asynchronously on the dispatcher. If the corrected item still has a source, the
            // reference falls back to the corrected item itself and processing restarts; otherwise
            // both items are cleared.
            dispatcherHelper.DispatchAsync(() =>
                                            {
                                                if (CorrectedItem.Item != null && CorrectedItem.Item.Source != null)
                                                {
                                                    SetReferencePreviewItem(CorrectedItem.Item, Settings.Default.ComparisonWithCrop);

                                                    needProcessing = true;
                                                    StartProcessing();
                                                }
                                                else
                                                {
                                                    SetReferenceAndCorrectedPreviewItem(null, null, null);
                                                }
                                            });
        }

        /// <summary>
        /// Cancels through the current customize context whatever the item is; the item only
        /// supplies the lock.
        /// </summary>
        private void CancelProcessingItemCustomizeContext(ViewerItem item)
        {
            lock (item.PreviewLock)
            {
                var customizeContext = CustomizeContextService.Context;
                if (customizeContext == null)
                    return;
                customizeContext.CancelProcessing();
            }
        }

        /// <summary>
        /// The token is dropped after cancelling, so the next StartProcessingWithPreview begins
        /// with a fresh one.
        /// </summary>
        private void CancelProcessingItemPreview(ViewerItem item)
        {
            lock (item.PreviewLock)
            {
                if (item.PreviewToken == null)
                    return;
                item.PreviewToken.Cancel();
                item.PreviewToken = null;
            }
        }

        private void ClearProcessingError()
        {
            ProcessingError = null;
        }

        /// <summary>
        /// A null exception clears the error; otherwise the captured culture is put on the current
        /// thread before the message is raised.
        /// </summary>
        private void OnCorrectedPreviewError(IPreview preview, Exception exception)
        {
            if (exception != null)
            {
                Thread.CurrentThread.CurrentUICulture = currentCultureInfo;
                RaiseCorrectedPreviewErrorEvent(exception.Message);
            }
            else
            {
                RaiseCorrectedPreviewErrorEvent(null);
            }
        }

        /// <summary>
        /// The new context's associated item becomes both reference and corrected item, with its
        /// source settings; if the context, its source or the item is missing, both are cleared.
        /// </summary>
        private void OnCustomizeContextChanged(ICustomizeContext oldContext, ICustomizeContext newContext)
        {
            ClearProcessingError();

            IDopItem item               = null;
            ICorrectionSettings setting = null;

            if (newContext != null && newContext.Source != null && newContext.Source.AssociatedItem != null)
            {
                item    = newContext.Source.AssociatedItem;
                setting = newContext.Source.SourceSettings;
            }
            SetReferenceAndCorrectedPreviewItem(item, item, setting);
        }

        /// <summary>
        /// The trace is only written when someone is subscribed.
        /// </summary>
        private void OnProcessingStatusChanged(bool isProcessing)
        {
            var handler = ProcessingStatusChanged;
            if (handler != null)
            {
                Log.Helper.IO().Trace("Processing status: {0}", isProcessing);
                handler(isProcessing);
            }
        }

        private void RaiseCorrectedPreviewErrorEvent(string message)
        {
            // ProcessingError is stored even when nobody listens, and null clears it.
            ProcessingError = message;
            var handler = CorrectedPreviewError;
            if (handler != null)
            {
                handler(message);
            }
        }

        private void StartProcessingWithCustomizeContext(ViewerItem item)
        {
            // Context processing is cancelled before the lock is taken; without a preview nothing
            // more happens.
            CancelProcessingItemCustomizeContext(item);
            lock (item.PreviewLock)
            {
                if (item.Preview == null)
                    return;
                ClearProcessingError();
                var customizeContext = CustomizeContextService.Context;
                if (customizeContext != null)
                    customizeContext.RequestProcessing();
            }
        }

        private void StartProcessingWithPreview(ViewerItem item)
        {
            // The previous token is cancelled, then the one returned by Process is stored so
            // CancelProcessingItemPreview can stop it later.
            CancelProcessingItemPreview(item);
            lock (item.PreviewLock)
            {
                if (item.Preview != null)
                    item.PreviewToken = item.Preview.Process();
            }
        }

        #endregion
    }
}
