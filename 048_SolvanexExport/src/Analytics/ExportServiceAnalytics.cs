/*
 * Follows the jobs in the export queue and pushes analytics once for each job that reaches an end
 * state. When the queue statistics signal a change in the number of exports, the handler compares
 * the queue's jobs with its own set. It subscribes to the progression status events of new jobs
 * and unsubscribes jobs that have left the queue. When any progression reaches Cancelled, Error or
 * Finished, every active job in such a state is reported and then dropped from the active set.
 * InitService attaches the queue handler and CloseService detaches it.
 */
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Solvanex.Analytics.Converters;
using Solvanex.Analytics.Interfaces;
using Solvanex.Export.Interfaces.ExportItem;
using Solvanex.Export.Interfaces.Job;
using Solvanex.Export.Interfaces.Queue;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Progression;
using PelveNex.Extensibility;
using PelveNex.Profiles.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Export.Analytics
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IService))]
    public partial class ExportServiceAnalytics : IExportServiceAnalytics
    {
        #region Fields

        private readonly IExportQueue exportQueue;
        private readonly IExportQueueStatistics exportQueueStatistics;
        private readonly IAnalyticsService analyticsService;
        private readonly INoiseCorrectionHelper noiseCorrectionHelper;
        private readonly IClearViewCorrectionHelper clearViewCorrectionHelper;
        private readonly ISmartLightingCorrectionHelper smartLightingCorrectionHelper;
        private readonly ICorrectionsAnalyticsHelper correctionsAnalyticsHelper;
        private readonly IProfilesDownloader profilesDownloader;
        private readonly IMetadataHelper metadataHelper;
        /// <summary>
        /// Every job seen in the queue and not yet seen to leave it; this is the reference for the
        /// add/remove diff.
        /// </summary>
        private readonly ISet<IExportJob> exportJobs;
        /// <summary>
        /// The subset of exportJobs not yet reported; removing a job here stops it being reported
        /// twice.
        /// </summary>
        private readonly ISet<IExportJob> activeExportJobs;

        #endregion

        #region Constructor

        [ImportingConstructor]
        internal ExportServiceAnalytics([NotNull] IExportQueue exportQueue,
                                        [NotNull] IExportQueueStatistics exportQueueStatistics,
                                        [NotNull] IAnalyticsService analyticsService,
                                        [NotNull] INoiseCorrectionHelper noiseCorrectionHelper,
                                        [NotNull] IClearViewCorrectionHelper clearViewCorrectionHelper,
                                        [NotNull] ISmartLightingCorrectionHelper smartLightingCorrectionHelper,
                                        [NotNull] ICorrectionsAnalyticsHelper correctionsAnalyticsHelper,
                                        [NotNull] IProfilesDownloader profilesDownloader,
                                        [NotNull] IMetadataHelper metadataHelper)
        {
            this.exportQueue = exportQueue;
            this.exportQueueStatistics = exportQueueStatistics;
            this.analyticsService = analyticsService;
            this.noiseCorrectionHelper = noiseCorrectionHelper;
            this.clearViewCorrectionHelper = clearViewCorrectionHelper;
            this.smartLightingCorrectionHelper = smartLightingCorrectionHelper;
            this.correctionsAnalyticsHelper = correctionsAnalyticsHelper;
            this.profilesDownloader = profilesDownloader;
            this.metadataHelper = metadataHelper;
            // Both sets start empty, so the first queue change treats every queued job as new.
            this.exportJobs = new HashSet<IExportJob>();
            this.activeExportJobs = new HashSet<IExportJob>();
        }

        #endregion

        #region IService

        public void InitService()
        {
            this.RegisterEvents();
        }

        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
            this.UnregisterEvents();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Tracks the whole job under "Export finished", then passes each item that exposes a
        /// DopItem to the item-level overload. Items without one are skipped.
        /// </summary>
        private void PushAnalytics(IExportJob job)
        {
            this.analyticsService.TrackValue("Export finished", job);

            foreach (var exportItem in job.Session.ExportItems)
            {
                var item = exportItem as IExportItemWithDopItem;

                if (item != null)
                {
                    this.PushAnalytics(exportItem, item.DopItem);
                }
            }
        }

        /// <summary>
        /// A non-empty cafId that matches an entry in OutOfDateCafs gives "To Update". A null or
        /// empty id, or no match, falls back to the description text of the item's ModuleStatus
        /// enum.
        /// </summary>
        private string GetModuleStatus(string cafId, IExportItem exportItem)
        {
            if (!string.IsNullOrEmpty(cafId))
            {
                var cafs = this.profilesDownloader.OutOfDateCafs.FirstOrDefault(x => x.Id == cafId);

                if (cafs != null)
                {
                    return "To Update";
                }
            }

            return (string)EnumDescriptionConverter.ConvertValue(exportItem.ModuleStatus, null);
        }

        /// <summary>
        /// Drops the first character and upper-cases the rest, so ".jpg" becomes "JPG". A null or
        /// empty extension is returned unchanged, because Substring(1) would fail on it.
        /// </summary>
        private string GetImageExtension(IDopSingleSource source)
        {
            if (!string.IsNullOrEmpty(source.Extension))
            {
                return source.Extension.Substring(1).ToUpperInvariant();
            }
            return source.Extension;
        }

        #endregion

        #region RegisterEvents

        private void RegisterEvents()
        {
            this.exportQueueStatistics.NumberOfExportChanged += this.OnNumberOfExportChanged;
        }

        private void UnregisterEvents()
        {
            this.exportQueueStatistics.NumberOfExportChanged -= this.OnNumberOfExportChanged;
        }

        private void RegisterExportJobEvents(IExportJob job)
        {
            job.Progression.ProgressionStatusChanged += this.OnProgressionStatusChanged;
        }

        private void UnregisterExportJobEvents(IExportJob job)
        {
            job.Progression.ProgressionStatusChanged -= this.OnProgressionStatusChanged;
        }

        #endregion

        #region Events

        private void OnNumberOfExportChanged()
        {
            // The snapshot lets both differences be computed against the same view of the queue.
            var currentExportJobs = this.exportQueue.ExportJobs.ToArray();
            // For example, if the queue holds {A, B} and the known set is {B, C}, then A is added
            // and subscribed, and C is removed and unsubscribed.
            var newExportJobs = currentExportJobs.Except(this.exportJobs);
            // Materialised because the loop below removes from exportJobs, which is the source
            // that this lazy Except enumerates.
            var endedExportJobs = this.exportJobs.Except(currentExportJobs).ToArray();

            foreach (var exportJob in newExportJobs)
            {
                this.exportJobs.Add(exportJob);
                this.activeExportJobs.Add(exportJob);
                this.RegisterExportJobEvents(exportJob);
            }

            foreach (var exportJob in endedExportJobs)
            {
                this.exportJobs.Remove(exportJob);
                this.activeExportJobs.Remove(exportJob);
                this.UnregisterExportJobEvents(exportJob);
            }
        }

        /// <summary>
        /// The sender is only a progression, not a job, so all active jobs are rescanned. A status
        /// change on one job can therefore also report other active jobs that have already ended.
        /// </summary>
        private void OnProgressionStatusChanged(IProgression sender, ProgressionStatus status)
        {
            if (this.IsFinished(status))
            {
                // ToArray is needed because the loop removes from activeExportJobs while
                // iterating.
                foreach (var exportJob in this.activeExportJobs.Where(x => this.IsFinished(x.Progression.Status)).ToArray())
                {
                    this.PushAnalytics(exportJob);
                    // Unsubscribing first means later status changes of this job are no longer
                    // handled; its Cancelled, Error or Finished state has already been counted.
                    this.UnregisterExportJobEvents(exportJob);
                    this.activeExportJobs.Remove(exportJob);
                }
            }
        }

        #endregion

        #region Util

        /// <summary>
        /// These three statuses are terminal. Any other status keeps a job active and unreported.
        /// </summary>
        private bool IsFinished(ProgressionStatus status)
        {
            return status == ProgressionStatus.Cancelled ||
                   status == ProgressionStatus.Error ||
                   status == ProgressionStatus.Finished;
        }

        #endregion
    }
}
