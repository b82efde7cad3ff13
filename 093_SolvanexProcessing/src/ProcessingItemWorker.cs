namespace Solvanex.Processing
{
    using System;
    using System.Threading;
    using System.Collections.Generic;
    using System.IO;
    using System.Globalization;

    using PelveNex.DataBinding.Extensions;

    using PelveNex.Logger.Extension;

    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Processing;
    using LandeZa.OpticsPro.Interfaces.OutputSettings;

    using LandeZa.OpticsPro.Processing;

    using PelveNex.DopCor.Interfaces;

    using Solvanex.Processing.Properties;
    using PelveNex.DopCor.OutputSettings;

    internal class ProcessingItemWorker : IDisposable
    {
        private readonly INotifiableProcessingItem processingItem;
        private readonly IProcessingSource processingSource;
        private readonly string processingSourceFullPath;

        private ProcessingUnit processingUnit;

        private IEnumerable<IFileOutputSettings> outputSettings;

        private readonly List<Exception> errors = new List<Exception>();

        private ProcessingItemStatus status;

        private readonly ManualResetEventSlim processFinished = new ManualResetEventSlim(false);
        private readonly CancellationTokenSource cancelTokenSource = new CancellationTokenSource();

        internal event Action<ProcessingItemWorker, ProcessingItemStatus> WorkerStatusChanged;

        public ProcessingItemWorker(INotifiableProcessingItem processingItem)
        {
            if (processingItem == null)
            {
                throw new ArgumentNullException("processingItem");
            }

            this.processingItem = processingItem;
            outputSettings = this.processingItem.OutputSettings;
            processingSource = processingItem.ProcessingSource;

            if (processingSource == null) { throw new ArgumentNullException("processingItem.processingSource"); }
            processingSourceFullPath = processingSource.FullPath;
        }

        #region Public API
        //=================================
        // Public API
        //=================================

        public INotifiableProcessingItem ProcessingItem
        {
            get
            {
                return processingItem;
            }
        }

        public ProcessingItemStatus Status
        {
            get { return status; }
            private set
            {
                if (status != value)
                {
                    status = value;
                    RaiseStatusChanged();
                    RaiseWorkerStatusChanged();
                }
            }
        }

        public void Dispose()
        {
            outputSettings = null;
            
        }

        public bool Process(ProcessingUnit unit, IProcessingService processingService)
        {
            if(Status == ProcessingItemStatus.Cancelled) {
                return true; // it has to be considered as a "processed with no errors" item
            }

            if (Status != ProcessingItemStatus.Awaiting)
            {
                throw new InvalidOperationException("Status must be Awaiting to start Process");
            }
        
            RaiseProcessStarted();

            processingUnit = unit;
            var solvanexCor = unit.DopCor;

            try {


                solvanexCor.ProcessStarted += SolvanexCorProcessStarted;
                solvanexCor.ProcessFinished += SolvanexCorProcessFinished;

                foreach (var fileOutputSetting in outputSettings)
                {
                    if (fileOutputSetting.Enabled)
                    {
                        if (processingSource.HasSiblings){
                            fileOutputSetting.UseVirtualCopySuffix = true;                              
                            fileOutputSetting.SuffixForSnaphot = processingSource.VirtualCopyIndex.ToString(CultureInfo.InvariantCulture);                             
                        }
                        var outputFile = ImageSaver.GetOutputFilePath(processingSourceFullPath, fileOutputSetting);

                        if (File.Exists(outputFile))
                        {
                            if (fileOutputSetting.OverwriteOutputFile)
                            {
                                File.Delete(outputFile);
                                processingItem.RaiseImageDeleted(outputFile);
                            }
                            else if (!fileOutputSetting.UseUniqueNaming) {
                                throw new SaveImageException(SaveImageStatusCode.FileAlreadyExists, outputFile);
                            }
                        }
                    }
                }

                ICorrectionSettings settings = processingSource.GetSettings();

                IProcessSettings processsettings = new ProcessSettings(processingSourceFullPath, settings,
                                                                       outputSettings,
                                                                       Settings.Default.PreserveXMPSidecar);

                cancelTokenSource.Token.Register(StopProcessingUnit);

                if (cancelTokenSource.Token.IsCancellationRequested) {
                    StopProcessingUnit();
                    return false;
                }

                bool ret = solvanexCor.Process(processsettings);

                // We have to wait until the process be fully finished.  
                if (ret) {
                    processFinished.Wait();
                }

                return ret;


            } catch(Exception ex) {
                if (processingService.Status == ProcessingServiceStatus.Started && !cancelTokenSource.Token.IsCancellationRequested) {
                    AddError(ex);
                    LogProcessingErrors(errors);
                    SetErrorStatus();
                } else {
                    SetCancelledStatus(); 
                }
                RaiseProgressionChanged(100);
                return false;
            } finally {
                solvanexCor.ProcessStarted -= SolvanexCorProcessStarted;
                solvanexCor.ProcessFinished -= SolvanexCorProcessFinished;
            }
        }
        
        public void SetAwaitingStatus()
        {
            
            if (Status == ProcessingItemStatus.Nothing)
            {
                Status = ProcessingItemStatus.Awaiting;
            }
        }

        public void SetNothingStatus()
        {
            if (Status == ProcessingItemStatus.Awaiting)
            {
                Status = ProcessingItemStatus.Nothing;
            }
        }

        public void SetErrorStatus(Exception e = null)
        {
            if (Status == ProcessingItemStatus.Awaiting || Status == ProcessingItemStatus.InProcess)
            {
                if (e != null) {
                    AddError(e);
                }
                Status = ProcessingItemStatus.Error;
            }
        }

        public void SetCancelledStatus()
        {
            if (Status == ProcessingItemStatus.Awaiting || Status == ProcessingItemStatus.InProcess)
            {
                Status = ProcessingItemStatus.Cancelled;
            }
        }

        public void Cancel()
        {
            cancelTokenSource.Cancel();
            StopProcessingUnit();
            SetCancelledStatus();
        }

        public IEnumerable<Exception> Errors
        {
            get
            {
                return errors;
            }
        }
        #endregion

        internal void SetDoneStatus()
        {
            if (Status == ProcessingItemStatus.InProcess)
            {
                Status = ProcessingItemStatus.Processed;
            }
        }

#if DEBUG
        [Obsolete("Unit tests only")]
        internal void SetStatus(ProcessingItemStatus newStatus)
        {
            Status = newStatus;
        }
#endif

        internal bool TryGetProcessingCorrectionSettingValue(string key, out object value)
        {
            var correctionSettings = processingSource.GetSettings();

            value = null;

            if (correctionSettings == null)
            {
                return false;
            }

            if (!correctionSettings.ContainsKey(key))
            {
                return false;
            }

            return correctionSettings.TryGetValue(key, out value);
        }

        #region SolvanexCor event handling
        private void SolvanexCorProcessStarted(IDopCor solvanexCor, IProcessInfo processInfos)
        {
            if (Status == ProcessingItemStatus.Nothing || Status == ProcessingItemStatus.Awaiting)
            {
                Status = ProcessingItemStatus.InProcess;
                processInfos.Subscribe(ProcessProgressionChanged, p => p.Progression);
                processInfos.ErrorAdded += AddError;
            }
        }

        private void SolvanexCorProcessFinished(IDopCor solvanexCor, IProcessInfo processInfos)
        {
            solvanexCor.ProcessFinished -= SolvanexCorProcessFinished;
            processInfos.Unsubscribe(ProcessProgressionChanged, p => p.Progression);
            processInfos.ErrorAdded -= AddError;

            if (processInfos.HasErrors)
            {
                LogProcessingErrors(errors);
                SetErrorStatus();
            }
            else
            {
                processingItem.RaiseImagesSaved(processInfos.SavedImages);
                SetDoneStatus();             
            }

            processFinished.Set();

            outputSettings = null;

        }

        private void LogProcessingErrors(IEnumerable<Exception> processingErrors)
        {
            Log.Helper.Processing().Error("Error while processing item '{0}'", processingSourceFullPath);

            foreach (var error in processingErrors)
            {
                Log.Helper.Processing().Error(error);
            }
        }

        private void ProcessProgressionChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaiseProgressionChanged(((IProcessInfo) sender).Progression);
        }

        private void AddError(Exception exception)
        {
            errors.Add(exception);
            RaiseErrorAdded(exception);
        }

        private void StopProcessingUnit() {
            if (processingUnit != null) {
                processingUnit.Stop();
            }
        }
        #endregion

        #region INotifiableProcessingItem helper methods
        private void RaiseProgressionChanged(uint progression)
        {
            processingItem.RaiseProgressionChanged(progression);
        }

        private void RaiseProcessStarted() {
            processingItem.RaiseProcessStarted();
        }

        private void RaiseErrorAdded(Exception ex)
        {
            processingItem.RaiseException(ex);
        }

        #endregion

        #region IProcessingService helper methods
        private void RaiseWorkerStatusChanged()
        {
            var workerStatusChanged = WorkerStatusChanged;

            if (workerStatusChanged != null) {
                workerStatusChanged(this, status);
            }
        }
        #endregion

        #region INotifiableProcessingItem helper methods
        private void RaiseStatusChanged()
        {
            processingItem.RaiseStatusChanged(status);
        }
        #endregion
    }
}
