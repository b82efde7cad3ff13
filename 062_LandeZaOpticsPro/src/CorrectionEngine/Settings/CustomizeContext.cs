/*
 * Runs one correction session for a single source item. Initialize gets a preview from the preview
 * service, adds a correction group with a low-scale feedback output, subscribes to the settings'
 * begin/changed/end events and creates a 50 ms timer. Settings edits set volatile flags and start
 * the timer; in progressive quality mode a task is also started. Both paths end in Process, which
 * asks the preview to process under isProcessingLock and records a hash of the settings it
 * processed. Feedback values from the engine flow back into the CorrectionSettingsController.
 * Deinitialize undoes Initialize and releases the preview, and Initialize throws if a preview is
 * still held.
 */
using System;
using System.ComponentModel.Composition;
using System.Timers;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.Preview;
using LandeZa.OpticsPro.UI;
using PelveNex.CorrectionEngine.Interfaces.Metadata;
using PelveNex.UI.UI.Viewing;
using LandeZa.OpticsPro.Preview;
using System.Threading.Tasks;
using System.Collections.Generic;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.CorrectionEngine.Engine;
using PelveNex.Helpers;

namespace LandeZa.OpticsPro.CorrectionEngine.Settings
{
    public class CustomizeContext : ICustomizeContext
    {
        public event Action<IDopSource> ItemSourceChanged;
        public event Action<ICustomizeContext> ExifLoaded;

        /// <summary>
        /// Timer interval in milliseconds. While a change sequence is open the timer repeats, so
        /// continuous edits refresh the preview at most every 50 ms.
        /// </summary>
        private const int EngineUpdateDelay = 50;

        /// <summary>
        /// Guards preview and previewToken against Process running on timer or task threads while
        /// Deinitialize or CancelProcessing run on another thread.
        /// </summary>
        private readonly object isProcessingLock = new object();
        private readonly IPreviewService previewService;
        private readonly IPreviewQualityController previewQualityController;
        private readonly CorrectionSettingsController settingsController;
        private readonly ICustomizeContextSource source;

        private IPreview preview;
        private IPreviewToken previewToken;
        private Timer asyncProcessingTimer;
        /// <summary>
        /// Set by each settings change and consumed by the next Process pass. Volatile because it
        /// is written and read on different threads.
        /// </summary>
        private volatile bool hasSettingsChanged;
        /// <summary>
        /// Set when a change sequence ends with settings that still need a final pass, so the
        /// one-shot tick processes even if hasSettingsChanged was already cleared.
        /// </summary>
        private volatile bool requestEndSettingsProcess;
        /// <summary>
        /// Set by RequestProcessing so the next tick processes even when no settings changed.
        /// </summary>
        private volatile bool forceProcessing;
        /// <summary>
        /// Set when a progressive pass is skipped because the preview is busy. OnPreviewProcessed
        /// runs that pass when processing stops.
        /// </summary>
        private volatile bool forceDelayedProcessing;

        /// <summary>
        /// Hash of the settings at the last Process call. It is null from the start of a change
        /// sequence until something is processed, and OnEndSettingsChanged uses it to skip a
        /// redundant final pass.
        /// </summary>
        private long? processSettingsHash;

        #region ICustomizeContext implementation

        public ICorrectionSettingsController Controller { get { return settingsController; } }

        public ICustomizeContextSource Source { get { return source; } }

        /// <summary>
        /// Gets the EXIF metadata, null if EXIF is not ready or is invalid
        /// </summary>
        public IExif Exif { get; private set; }

        /// <summary>
        /// Gets a shortened preview (faster)
        /// </summary>
        public ICorrectionFilter LowScalePreviewFilter { get; private set; }

        /// <summary>
        /// False when there is no preview at all. Initialize sets the exception when the item fails
        /// IsItemValid.
        /// </summary>
        public bool HasPreviewError { get { return preview != null && preview.PreviewException != null; } }

        #endregion

        public CustomizeContext(ICustomizeContextSource source, IPreviewService previewService,
            ICustomizeContextService customizeContextService,
            ICorrectionSettingsService correctionSettingsService, IActivationService activationService,
            IPreviewQualityController previewQualityController)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (previewService == null) throw new ArgumentNullException("previewService");
            if (customizeContextService == null) throw new ArgumentNullException("customizeContextService");
            if (correctionSettingsService == null) throw new ArgumentNullException("correctionSettingsService");
            if (activationService == null) throw new ArgumentNullException("activationService");
            if (previewQualityController == null) throw new ArgumentNullException("previewQualityController");

            this.previewService = previewService;
            this.previewQualityController = previewQualityController;

            LowScalePreviewFilter = ViewerContext.LowScaleCorrectedFilter;

            this.source = source;
            this.settingsController = new CorrectionSettingsController(
                source, customizeContextService, correctionSettingsService, activationService);

        }

        /// <summary>
        /// IsInitialized is true only after Initialize accepted the item and created the timer, so
        /// events arriving before that or after Deinitialize are ignored.
        /// </summary>
        private void OnBeginSettingsChanged(ICorrectionSettings sender)
        {
            if (IsInitialized)
            {
                // Repeating ticks keep processing during the edit. Clearing the hash stops
                // OnEndSettingsChanged from matching a hash recorded before this sequence.
                asyncProcessingTimer.AutoReset = true;
                asyncProcessingTimer.Start();
                processSettingsHash = null;
            }
        }

        private void OnSettingsChanged(ICorrectionSettings sender)
        {
            hasSettingsChanged = true;

            // HasFlag with the combined value is true only when both Optical and Commit are set.
            // In any other mode the change is processed at once on the thread pool instead of
            // waiting for a tick.
            if (!previewQualityController.Mode.HasFlag(QualityMode.Optical | QualityMode.Commit))
            {
                // This will process the toolbox/zoom in and zoom out of the selected value.
                Task.Factory.StartNew(() => Process(null, null));
            }
        }

        private void OnEndSettingsChanged(ICorrectionSettings sender,
            long previousSettingsHash, long currentSettingsHash)
        {
            if (IsInitialized)
            {
                // After this the timer fires at most once more.
                asyncProcessingTimer.AutoReset = false;
                // Example: a slider goes 10→15→10. If no tick ran, the previous and current hashes
                // are equal and processSettingsHash is null, so nothing is done. If a tick
                // processed 15, the stored hash differs from hash(10), so the final pass runs.
                if ((previousSettingsHash == currentSettingsHash && !processSettingsHash.HasValue) ||
                    currentSettingsHash == processSettingsHash)
                {
                    // Clears the flag so a pending tick does not reprocess settings that are
                    // already shown.
                    hasSettingsChanged = false;
                    return;
                }
                requestEndSettingsProcess = true;
                asyncProcessingTimer.Start();
            }
        }

        public void Deinitialize()
        {
            // The timer is disposed first so no tick starts during teardown, and IsInitialized
            // turns false so later settings events are ignored.
            DisposeProcessingTimer();
            UnRegisterItemSourceChanged();
            UnRegisterSettingsChanged();

            lock (this.isProcessingLock)
            {
                CancelProcessing();
                if (this.preview != null)
                {
                    // Looks up the group with the same settings and filter used in Initialize. It
                    // is null when the item was invalid and no group was added.
                    var correctionGroup = this.preview.GetCorrectionGroup(this.source.SourceSettings, this.LowScalePreviewFilter);
                    if (correctionGroup != null)
                    {
                        correctionGroup[OutputMode.Feedback].FeedbackValuesUpdated -= this.SettingsUpdated;
                    }

                    settingsController.ResetFeedbackValues();
                    this.preview.ExifLoaded -= this.OnExifLoaded;
                    this.preview.PreviewProcessingStatusChanged -= this.OnPreviewProcessed;
                    // Once preview is null, Initialize may be called again.
                    this.previewService.ReleasePreview(this.preview);

                    this.preview = null;
                }
            }
        }

        public void Initialize()
        {
            if (preview != null)
            {
                throw new ApplicationException("preview token already exists");
            }

            // Without an associated item nothing is set up: preview stays null, no timer is
            // created, and RequestProcessing only sets its flag.
            if (source.AssociatedItem != null)
            {
                RegisterItemSourceChanged();

                preview = previewService.GetPreview(source.AssociatedItem, PreviewPriority.Normal);

                if (preview != null)
                {
                    // These handlers are attached before the validity check, so Deinitialize's
                    // removal matches for valid and invalid items alike.
                    preview.ExifLoaded += OnExifLoaded;
                    preview.PreviewProcessingStatusChanged += OnPreviewProcessed;

                    Exception exception;
                    // An invalid item gets no settings subscriptions, correction group or timer.
                    // Its error is stored on the preview, so HasPreviewError becomes true.
                    if (IsItemValid(source.AssociatedItem as IDopInputItem, out exception))
                    {
                        RegisterSettingsChanged();

                        var correctionGroup = preview.AddCorrectionGroup(source.SourceSettings, LowScalePreviewFilter,
                            QualityMode.Commit);

                        // The feedback values come with the engine's pass over a scale of the
                        // output, which needs its region: the low-scale preview's scale.
                        var feedback = correctionGroup[OutputMode.Feedback];
                        var scale = EngineScalesHelper.Instance.GetOptimalScale(feedback.OutputSize, 0, ViewerContext.LowScaleMinSize);
                        correctionGroup.AddOutput(OutputMode.Feedback, scale);
                        // The region is set at the same scale just added as an output, covering
                        // the full image.
                        feedback.SetRoi(scale, Region.FullRoi);
                        feedback.FeedbackValuesUpdated += SettingsUpdated;
                        // The timer is created last, so IsInitialized becomes true only once the
                        // feedback wiring is complete.
                        InitProcessingTimer();
                    }
                    else
                    {
                        preview.PreviewException = exception;
                    }
                }
            }
        }

        /// <summary>
        /// A null item counts as valid. FileNotFound alone is not an error here. An item fails when
        /// it has any other cannot-process reason, or when its source exists but is unavailable,
        /// which is reported as FileNotFound.
        /// </summary>
        internal bool IsItemValid(IDopInputItem dopInputItem, out Exception exception)
        {
            exception = null;
            if (dopInputItem != null)
            {
                if (dopInputItem.CannotProcessReason.HasValue &&
                    dopInputItem.CannotProcessReason != CannotProcessReason.FileNotFound)
                {
                    exception = new PreviewException(dopInputItem);
                }
                else if (dopInputItem.Source != null && !dopInputItem.Source.IsAvailable)
                {
                    exception = new PreviewException(CannotProcessReason.FileNotFound);
                }
            }

            return exception == null;
        }

        public void RequestProcessing()
        {
            // If no timer exists, the flag stays set and is consumed by the next Process pass
            // through the timer path.
            forceProcessing = true;

            if (asyncProcessingTimer != null)
            {
                // Outside a change sequence AutoReset is false, so this gives one pass about 50 ms
                // later.
                asyncProcessingTimer.Start();
            }
        }

        public void CancelProcessing()
        {
            // The lock is re-entrant, so Deinitialize and Process may call this while already
            // holding it.
            lock (isProcessingLock)
            {
                if (preview != null)
                {
                    preview.Cancel();
                    // Dropping the token lets the next non-progressive Process skip another
                    // cancel.
                    previewToken = null;
                }
            }
        }

        private void RegisterItemSourceChanged()
        {
            if (source.AssociatedItem != null)
            {
                source.AssociatedItem.SourceChanged += OnItemSourceChanged;
            }
        }

        private void UnRegisterItemSourceChanged()
        {
            if (source.AssociatedItem != null)
            {
                source.AssociatedItem.SourceChanged -= OnItemSourceChanged;
            }
        }

        private void UnRegisterSettingsChanged()
        {
            source.SourceSettings.BeginSettingsChanged -= OnBeginSettingsChanged;
            source.SourceSettings.EndSettingsChanged -= OnEndSettingsChanged;
            source.SourceSettings.SettingsChanged -= OnSettingsChanged;
        }

        private void RegisterSettingsChanged()
        {
            source.SourceSettings.BeginSettingsChanged += OnBeginSettingsChanged;
            source.SourceSettings.EndSettingsChanged += OnEndSettingsChanged;
            source.SourceSettings.SettingsChanged += OnSettingsChanged;
        }

        private bool IsInitialized { get { return asyncProcessingTimer != null; } }

        private void InitProcessingTimer()
        {
            asyncProcessingTimer = new Timer(EngineUpdateDelay);
            asyncProcessingTimer.AutoReset = false;
            asyncProcessingTimer.Elapsed += Process;
        }

        private void DisposeProcessingTimer()
        {
            if (asyncProcessingTimer != null)
            {
                asyncProcessingTimer.Stop();
                asyncProcessingTimer.Dispose();
                asyncProcessingTimer = null;
            }
        }

        private void OnItemSourceChanged(object sender, IDopSource previousSource, IDopSource newSource)
        {
            var handler = ItemSourceChanged;
            if (handler != null) handler(newSource);
        }

        private void SettingsUpdated(IDictionary<string, object> feedbackValues, UpdateSource updateSource)
        {
            this.settingsController.UpdateFeedbackValues(feedbackValues, updateSource);
        }

        /// <summary>
        /// Timer and task entry point. The flags are cleared before processing, so a change
        /// arriving during the pass sets them again for the next tick.
        /// </summary>
        private void Process(object sender, ElapsedEventArgs e)
        {
            if (!hasSettingsChanged && !requestEndSettingsProcess && !forceProcessing)
            {
                return;
            }

            requestEndSettingsProcess = false;
            hasSettingsChanged = false;
            forceProcessing = false;

            Process();
        }

        private void Process()
        {
            // The same mode test as in OnSettingsChanged.
            var isProgressive = !previewQualityController.Mode.HasFlag(QualityMode.Optical | QualityMode.Commit);

            lock (isProcessingLock)
            {
                // A non-progressive pass cancels any run in flight before starting a new one. A
                // progressive pass never cancels and defers while the preview is busy.
                if (previewToken != null && !isProgressive)
                {
                    CancelProcessing();
                }

                if (preview != null)
                {
                    bool mustProcess = !isProgressive || !preview.IsProcessing;

                    if (mustProcess)
                    {
                        // The hash is taken before processing starts, so OnEndSettingsChanged
                        // compares against the settings that were actually sent.
                        processSettingsHash = source.SourceSettings.ComputeHash();
                        this.previewToken = this.preview.Process();
                    }
                    else
                    {
                        forceDelayedProcessing = true;
                    }
                }
            }
        }

        /// <summary>
        /// Many deferred requests collapse into one pass when the preview reports it has stopped
        /// processing.
        /// </summary>
        private void OnPreviewProcessed(bool isProcessing)
        {
            if (!isProcessing && forceDelayedProcessing)
            {
                forceDelayedProcessing = false;
                this.Process();
            }
        }

        private void OnExifLoaded(IPreview sender, IExif exif)
        {
            // Only the first EXIF is kept, and ExifLoaded is raised once per context.
            if (this.Exif == null)
            {
                this.Exif = exif;

                var handler = this.ExifLoaded;
                if (handler != null)
                {
                    handler(this);
                }
            }
        }
    }
}
