/*
 * Tracks one queued image from queue entry to finished output. It keeps private clones of the
 * item's output settings and correction settings, and it vetoes deletion of the item while the
 * image is queued or being processed. Process runs on the processing thread. It checks the output
 * paths, adds the rotation values to a further clone of the settings, and hands the job to the
 * unit's DopCor. It then blocks until DopCor's finished callback sets the item to Done or Error
 * and signals the event. Status changes go through guarded Set…Status methods, which also update
 * the item's ProcessingStatus and raise change events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using LandeZa.OpticsPro.DataModels.Handlers;
using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using PelveNex.CorrectionEngine;
using PelveNex.CorrectionEngine.Collection;
using PelveNex.CorrectionEngine.Images;
using PelveNex.CorrectionEngine.Settings;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.DataBinding.Extensions;
using PelveNex.DopCor.Interfaces;
using PelveNex.DopCor.OutputSettings;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;
using PelveNex.OutputSettings;

namespace LandeZa.OpticsPro.Processing
{
    using Services = PelveNex.Extensibility.Services;
    /// <summary>
    /// A processing item : a DopItem to correct, DopItem's output settings list, corrections settings
    /// and the ScriptsPath, everything needed for DopCor
    /// </summary>
    internal class ProcessingItem : IProcessingItem
    {
        //only creating one IProcessingServiceStatistics instead of 3 seemed to improve general performance of the app
        private static readonly IProcessingServiceStatistics processingServiceStatistics = Services.Helper.ServiceLocator().GetModule<IProcessingService>().Statistics;
        /// <summary>
        /// Looked up once per type and shared by every instance; used only to delete the sidecar of
        /// an output file being overwritten.
        /// </summary>
        private static readonly ISidecarService sideCarService = Services.Helper.ServiceLocator().GetService<ISidecarService>();
        private readonly IDopItem item;
        /// <summary>
        /// Files outputsettings are cloned for processing and then disposed.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", Justification = "It is disposed in Process method")]
        private FileOutputSettingsCollection outputSettings;
        /// <summary>
        /// Cloned from the item in the constructor so later edits to the item do not affect a
        /// queued job; set to null once DopCor reports the job finished.
        /// </summary>
        private ICorrectionSettings parametersCorrectionSettings;
        #region Fields

        /// <summary>
        /// Collects exceptions from the catch in Process and from DopCor's ErrorAdded callback.
        /// SetErrorStatus turns them into the item's error messages.
        /// </summary>
        private readonly List<Exception> errors = new List<Exception>();
        private readonly long imageDimensions;
        private readonly bool imageIsRaw;
        private readonly PixelFormat imagePixelFormat;
        /// <summary>
        /// Set by DopCorProcessFinished and waited on by Process. No method here returns an item
        /// from Done, Error or Stopping to Awaiting, so it is never reset.
        /// </summary>
        private readonly ManualResetEventSlim processFinished = new ManualResetEventSlim(false);
        private DateTime startDateTime;
        private TimeSpan expectedDuration;
        
        private ProcessingItemStatus status;
        private uint progression;
        #endregion
        #region Constructors

        /// <summary>
        /// DopItem's output settings list, tuned to process the DopItem's source file
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public ProcessingItem(IDopItem item, FileOutputSettingsCollection outputSettingsCollection)
        {
            if (item == null)
            {
                throw new NullReferenceException("item");
            }

            if (outputSettingsCollection == null)
            {
                throw new NullReferenceException("outputSettingsCollection");
            }

            if (!(item.Source is IDopFileSource))
            {
                throw new ArgumentException("Item source must be a IDopFileSource");
            }

            if (outputSettingsCollection.Count == 0)
            {
                throw new ArgumentException("Empty outputSettingsCollection");
            }

            this.item = item;
            // While the status is Awaiting or Processing, this handler vetoes deletion of the
            // item.
            this.item.ItemDeleting += AllowItemDeletion;

            outputSettings = new FileOutputSettingsCollection();
            foreach (var fileOutputSettingse in outputSettingsCollection)
            {
                outputSettings.Add(new FileOutputSettings(fileOutputSettingse));
            }
            // Settings are cloned here as well, so Settings exposes the snapshot taken at queue
            // time.
            parametersCorrectionSettings = item.Settings.Clone();

            // is initialized in the constructor rather than when the settings are set because we can't
            // know which Metadata are used. 
            this.imageDimensions = item.Source.Metadata.ImageSize.GetValueOrDefault();
            this.imageIsRaw = item.Source.Metadata.IsRaw;
            this.imagePixelFormat = item.Source.Metadata.PixelFormat;
            // Initial estimate; Process recomputes it when work actually starts.
            this.expectedDuration = processingServiceStatistics.ComputeExpectedDuration(this);
        }

        private void AllowItemDeletion(IDopItem deletingItem, ItemDeletingEventArgs args)
        {
            // This handler only ever denies deletion and never sets AllowDelete to true, so other
            // handlers keep their say in every other status.
            if (Status == ProcessingItemStatus.Processing || Status == ProcessingItemStatus.Awaiting)
            {
                args.AllowDelete = false;
            }
        }

        #endregion

        #region events

        /// <summary>
        /// Must be raised when the progression change.
        /// </summary>
        public event ProcessingItemChangedEventHandler ProcessingItemProgressionChanged;

        /// <summary>
        /// Must be raised when the status change.
        /// </summary>
        public event ProcessingItemStatusChangedEventHandler ProcessingItemStatusChanged;

        #endregion

        #region IProcessingItem Members

        /// <summary>
        /// The Dop Item. Can be an DopInputItem or an DopOutputItem
        /// </summary>
        public IDopItem DopItem
        {
            get { return item; }
        }

        /// <summary>
        /// A clone of the correction settings
        /// </summary>
        public ICorrectionSettings Settings
        {
            get { return parametersCorrectionSettings; }
        }

        public TimeSpan ElapsedDuration
        {
            get
            {
                // Before processing starts, startDateTime has no meaning, so zero is reported; in
                // other statuses the time keeps counting from the start to now.
                if (Status == ProcessingItemStatus.Nothing || Status == ProcessingItemStatus.Awaiting)
                {
                    return TimeSpan.Zero;
                }
                return DateTime.UtcNow.Subtract(startDateTime);
            }
        }

        public TimeSpan RemainingDuration
        {
            get
            {
                // Clamped at zero: with 10 s expected and 4 s elapsed it gives 6 s, and with 12 s
                // elapsed it gives 0 rather than -2 s.
                var remainingTime = expectedDuration.Subtract(ElapsedDuration);
                return remainingTime > TimeSpan.Zero ? remainingTime : TimeSpan.Zero;
            }
        }

        public IEnumerable<Exception> Errors
        {
            get { return errors; }
        }

        /// <summary>
        /// Some kind of snapshot of the progression of the processing
        /// </summary>
        public uint Progression
        {
            get { return progression; }
            private set
            {
                // Listeners are notified only on a real change, so repeated values from DopCor do
                // not flood them.
                if (progression != value)
                {
                    progression = value;
                    OnProcessProgressionChanged();
                }
            }
        }

        /// <summary>
        /// Current status
        /// </summary>
        public ProcessingItemStatus Status
        {
            get { return status; }
            private set
            {
                if (status != value)
                {
                    status = value;

                    // Any route into Error, including the private setter itself, also marks the
                    // item's batch status as Error.
                    if (value == ProcessingItemStatus.Error)
                    {
                        item.ProcessingStatus = BatchStatus.Error;
                    }

                    OnProcessStatusChanged(value);
                }
            }
        }

        #endregion

        public IDopFileSource Source
        {
            get { return (IDopFileSource) DopItem.Source; }
        }

        public string Name
        {
            get
            {
                return item.Name;
            }
        }

        public bool UseSuffix { get; set; }

        public bool OverwriteOutputFile { get; set; }

        /// <summary>
        /// Image dimensions, as used in the prioritization process.
        /// </summary>
        public long ImageDimensions { get { return imageDimensions; } }

        public bool ImageIsRaw { get { return imageIsRaw; } }

        public PixelFormat ImagePixelFormat { get { return imagePixelFormat; } }

        /// <summary>
        /// Process a DopItem with a DopCor instance
        /// </summary>
        /// <param name="unit">The Processing unit. Only use to retrieve the DopCor.</param>
        /// <returns>true if the process is a success. false if it was cancelled</returns>
        [SuppressMessage(
            "Microsoft.Reliability",
            "CA2000:Dispose objects before losing scope",
            Justification = "instanciated settings will be disposed by DopCor"),
         SuppressMessage(
                        "Microsoft.Design",
                        "CA1031:DoNotCatchGeneralExceptionTypes",
                        Justification = "If anything append to the process, it must be catched, added to the errors, and the error shown")]
        public bool Process(ProcessingUnit unit)
        {
            // An item already cancelled returns true without touching DopCor or its events.
            if (ProcessingItemStatus.Stopping == Status)
            {
                return true;
            }

            if (Status != ProcessingItemStatus.Awaiting)
            {
                throw new InvalidOperationException("Status must be Awaiting to start Process");
            }

            // The expected duration is recomputed at the actual start, and the start time is
            // recorded for ElapsedDuration and RemainingDuration.
            expectedDuration = processingServiceStatistics.ComputeExpectedDuration(this);

            startDateTime = DateTime.UtcNow;

            try
            {
                // The handlers are attached before any file checks, so every exit path below must
                // detach them or leave that to the callbacks.
                unit.DopCor.ProcessStarted += DopCorProcessStarted;
                unit.DopCor.ProcessFinished += DopCorProcessFinished;
                
                foreach (var fileOutputSettings in outputSettings)
                {
                    if (fileOutputSettings.Enabled)
                    {
                        if (UseSuffix)
                        {
                            // UseSuffix only switches the flag on; it never clears a suffix
                            // already set in the cloned settings.
                            fileOutputSettings.UseRawOrRgbSuffix = true;
                        }

                        // This apply only to the output and RAW sublist, 
                        // as inputs and HDR nodes do not have settings of type fileOutputSettings
                        if (item is IDopInputItem && (item as IDopInputItem).HasSiblings)
                        {
                            // A virtual copy gets its copy index as the snapshot suffix, which
                            // keeps its output name apart from the names of its siblings.
                            fileOutputSettings.UseVirtualCopySuffix = true;
                            fileOutputSettings.SuffixForSnaphot = ((IDopInputItem)item).VirtualCopyIndex.ToString();
                            
                        }
                        
                        // The output path is computed the same way the saver would compute it, so
                        // existing files are found before any work is handed to DopCor.
                        string outputFilePath = new ImageSaver(Source.FullPath, new Dictionary(), fileOutputSettings).GetOutputFilePath();
                        
                        if (File.Exists(outputFilePath))
                        {
                            // When overwriting is allowed, the existing file's source entries, the
                            // file itself and its sidecar are removed up front. When it is not,
                            // the exception below ends the whole item in the catch, and no outputs
                            // are produced at all.
                            if (OverwriteOutputFile)
                            {
                                DopFileSourceHandler.UpdateSourceEntries(outputFilePath, string.Empty);
                                File.Delete(outputFilePath);
                                sideCarService.DeleteForFileSource(outputFilePath);
                            }
                            else
                            {
                                throw new SaveImageException(string.Format("Unable to save file: {0}. File already exists.", outputFilePath));
                            }
                        }
                    }
                }

                // A second clone keeps the LoadRotation and UserRotation keys out of the snapshot
                // exposed by Settings.
                ICorrectionSettings settings = parametersCorrectionSettings.Clone();
                
                if (Source.Metadata != null)
                {
                    // When the metadata has no rotation, 1 is used as the EXIF orientation value
                    // before conversion.
                    settings["LoadRotation"] = (int)ExifHelper.GetRotationFromExif(Source.Metadata.Rotation.GetValueOrDefault(1));
                }

                settings["UserRotation"] = (int) item.Rotation;

                // validate corrections settings
                var settingsService = Services.Helper.ServiceLocator().GetModule<CorrectionSettingsService>();
                var correctionsParameters = settingsService.GetParameters(settings);
                // Any exception thrown while reading or validating the parameters goes to the
                // catch below, like every other failure in this block.
                settingsService.ValidateSettings(correctionsParameters, item, ValidatorCompatibility.GeneratingJpeg);

                // DopCor receives the constructor's cloned output settings, with the suffix flags
                // set in the loop above.
                var processSettings = new ProcessSettings(Source.FullPath, settings, outputSettings, Properties.Settings.Default.PrefsPreserveXMPSidecar);
                // When DopCor accepts the job, this thread blocks until DopCorProcessFinished sets
                // processFinished. When it declines, nothing waits and both handlers are detached
                // here.
                bool processed = unit.DopCor.Process(processSettings);
                
                if (processed) 
                {
                    processFinished.Wait();
                }
                else
                {
                    unit.DopCor.ProcessStarted -= DopCorProcessStarted;
                    unit.DopCor.ProcessFinished -= DopCorProcessFinished;
                }

                return processed;
            }
            catch (Exception ex)
            {
                // some cleanup
                if(unit.DopCor != null)
                {
                    // The handlers are detached only when the unit still has a DopCor, so a null
                    // DopCor cannot cause a second exception during cleanup.
                    unit.DopCor.ProcessStarted -= DopCorProcessStarted;
                    unit.DopCor.ProcessFinished -= DopCorProcessFinished;
                }


                IProcessingService processingService = Services.Helper.ServiceLocator().GetService<IProcessingService>();
                // can be called after a crash
                if (processingService.Status == ProcessingServiceStatus.Processing)
                {
                    // A failure while the service is running is recorded, logged and shown as an
                    // item error. Otherwise the failure is treated as a cancellation, and no error
                    // is recorded.
                    errors.Add(ex);
                    LogProcessingErrors(errors);
                    SetErrorStatus();
                }
                else
                {
                    SetCancelledStatus();
                }

                // Progress is forced to 100 so listeners see the item as finished whichever way it
                // failed.
                Progression = 100;
                return false;
            }
        }

        /// <summary>
        /// Queueing is allowed only from Nothing; calls in any other status are ignored.
        /// </summary>
        public void SetAwaitingStatus()
        {
            if (this.Status == ProcessingItemStatus.Nothing)
            {
                this.Status = ProcessingItemStatus.Awaiting;
                item.ProcessingStatus = BatchStatus.EnQueue;
            }
        }

        /// <summary>
        /// Dequeueing is allowed only before processing has started.
        /// </summary>
        public void SetNothingStatus()
        {
            if (this.Status == ProcessingItemStatus.Awaiting)
            {
                this.Status = ProcessingItemStatus.Nothing;
                item.ProcessingStatus = BatchStatus.None;
            }
        }

        public void SetErrorStatus()
        {
            if (this.Status == ProcessingItemStatus.Awaiting || this.Status == ProcessingItemStatus.Processing)
            {
                this.Status = ProcessingItemStatus.Error;
                item.ProcessingStatus = BatchStatus.Error;
                // Each exception becomes one message, and an empty message falls back to the
                // exception's full type name, for example "System.IO.IOException".
                item.Errors = errors.Select(ex => string.IsNullOrEmpty(ex.Message) ? ex.GetType().FullName : ex.Message).ToList();
            }
        }

        /// <summary>
        /// Only an item that DopCor actually started can become Done.
        /// </summary>
        public void SetDoneStatus()
        {
            if (this.Status == ProcessingItemStatus.Processing)
            {
                this.Status = ProcessingItemStatus.Done;
                item.ProcessingStatus = BatchStatus.Done;
            }
        }
        
        /// <summary>
        /// Cancelling moves the item to Stopping, which makes a later Process call return at once.
        /// The batch status goes back to None rather than Error.
        /// </summary>
        public void SetCancelledStatus()
        {
            if (this.Status == ProcessingItemStatus.Awaiting || this.Status == ProcessingItemStatus.Processing)
            {
                this.Status = ProcessingItemStatus.Stopping;
                item.ProcessingStatus = BatchStatus.None;
            }
        }

        private void DopCorProcessStarted(IDopCor dopCor, IProcessInfo processInfos)
        {
            //process has started
            dopCor.ProcessStarted -= DopCorProcessStarted;

            Status = ProcessingItemStatus.Processing;
            item.ProcessingStatus = BatchStatus.Inprogress;

            //subscribe to progression changes
            processInfos.Subscribe(ProgressionChanged, p => p.Progression);
            //subscribe to error changes
            processInfos.ErrorAdded += ProcessInfosErrorAdded;
        }

        private void DopCorProcessFinished(IDopCor dopCor, IProcessInfo processInfos)
        {
            //process has finished 
            dopCor.ProcessFinished -= DopCorProcessFinished;

            processInfos.Unsubscribe(ProgressionChanged, p => p.Progression);
            processInfos.ErrorAdded -= ProcessInfosErrorAdded;

            // DopCor's own HasErrors flag decides the outcome. The list logged here holds whatever
            // ErrorAdded delivered during the run.
            bool hasErrors = processInfos.HasErrors;
            if (hasErrors)
            {
                LogProcessingErrors(errors);
                SetErrorStatus();
            }
            else
            {
                // Each saved image's key and path are passed on to create an output item. This is
                // done only for input items, and only when the run had no errors.
                foreach (var fileToOutputDico in processInfos.SavedImages)
                {
                    //add new images to library (only for input items)
                    if (item is IDopInputItem)
                    {
                        try
                        {
                            // A failure to create one output item is logged and skipped; it does
                            // not stop the loop or prevent the Done status.
                            DopOutputItemHandler.CreateOutputForInput(this, fileToOutputDico.Key, fileToOutputDico.Value.Replace("\\","/")); // encountered a "\" in sqlite parameter
                        }
                        catch (Exception ex)
                        {
                            Log.Helper.Processing().Error(ex, "Unable to create output item for '{0}'", fileToOutputDico.Value);
                        }
                    }
                }
                SetDoneStatus();
            }

            // Wake up the processing thread
            processFinished.Set();

            // Clear settings
            parametersCorrectionSettings = null;
            // After this point, Settings returns null.
            outputSettings = null;
        }

        private void LogProcessingErrors(IEnumerable<Exception> processingErrors)
        {
            Log.Helper.Processing().Error("Error while processing item '{0}'", Source.FullPath);
            foreach (var ex in processingErrors)
            {
                Log.Helper.Processing().Error(ex);
            }
        }

        private void ProgressionChanged(object sender, PropertyChangedEventArgs e)
        {
            // The value is read from the sender, which is the IProcessInfo that ProcessStarted
            // subscribed to, and goes through the setter so unchanged values raise no event.
            this.Progression = ((IProcessInfo) sender).Progression;
        }

        private void ProcessInfosErrorAdded(Exception exception)
        {
            errors.Add(exception);
        }

        private void OnProcessStatusChanged(ProcessingItemStatus itemStatus)
        {
            // The handler is copied to a local so an unsubscribe between the null check and the
            // call cannot cause a null invocation.
            ProcessingItemStatusChangedEventHandler handler = ProcessingItemStatusChanged;
            if (handler != null)
            {
                handler(this, itemStatus);
            }
        }

        private void OnProcessProgressionChanged()
        {
            // The same local-copy pattern is used here for the progression event.
            ProcessingItemChangedEventHandler handler = ProcessingItemProgressionChanged;
            if (handler != null)
            {
                handler(this);
            }
        }
    }
}
