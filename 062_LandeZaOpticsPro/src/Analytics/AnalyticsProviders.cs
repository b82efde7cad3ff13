/*
 * Supplies key–value analytics from four providers, each exposing a Compatibility value and a
 * GetAnalytics method that builds a fresh dictionary on every call. Two providers read durations
 * from the startup service. The other two count events while the app runs and report the totals
 * with Exit compatibility. Counters change only through Interlocked calls or under a lock on the
 * unique-image set, so updates from several threads and a concurrent GetAnalytics read neither
 * tear values nor lose increments. The browsed-images provider subscribes to selection changes in
 * its constructor and updates all of its counters from that single handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Analytics;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.Metadata;
using Solvanex.Analytics.Interfaces;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.Analytics
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AppExitAnalyticsProvider : ISynchronousAnalyticsProvider
    {
        private readonly IAppStartupService appStartupService;
        #region Constructors

        [ImportingConstructor]
        public AppExitAnalyticsProvider(IAppStartupService appStartupService)
        {
            // Rejects a null service up front so GetAnalytics cannot fail later on a null
            // dereference.
            if (appStartupService == null)
            {
                throw new ArgumentNullException(nameof(appStartupService));
            }

            this.appStartupService = appStartupService;
        }

        #endregion

        #region IAnalyticsProvider Members

        public ProviderCompatibility Compatibility
        {
            get { return ProviderCompatibility.Exit; }
        }

        public IDictionary<string, object> GetAnalytics()
        {
            // Minutes are reported as a float, so a 90-second session gives 1.5.
            return new Dictionary<string, object>
            {
                { "Session duration", (float)this.appStartupService.SessionDuration.TotalMinutes }
            };
        }

        #endregion
    }

    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AppStartupAnalyticsProvider : ISynchronousAnalyticsProvider
    {
        private readonly IAppStartupService appStartupService;

        [ImportingConstructor]
        public AppStartupAnalyticsProvider(IAppStartupService appStartupService)
        {
            if (appStartupService == null)
            {
                throw new ArgumentNullException(nameof(appStartupService));
            }

            this.appStartupService = appStartupService;
        }

        public ProviderCompatibility Compatibility
        {
            get { return ProviderCompatibility.Startup; }
        }

        public IDictionary<string, object> GetAnalytics()
        {
            // Both durations are reported in seconds as floats, so a 2.5-second startup gives 2.5.
            return new Dictionary<string, object>
            {
                { "Startup time", (float)this.appStartupService.StartupDuration.TotalSeconds },
                { "CLR startup duration", (float)this.appStartupService.ClrStartupDuration.TotalSeconds },
            };
        }
    }

    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ProcessingFlagAnalyticsProvider : IAnalyticsProvider, IProcessingFlagAnalyticsProvider
    {
        /// <summary>
        /// Per-flag totals, read and written only through Interlocked so that increments from
        /// several threads are not lost.
        /// </summary>
        private long yesFlaggedImages;
        private long noFlaggedImages;
        private long maybeFlaggedImages;

        public ProviderCompatibility Compatibility
        {
            get { return ProviderCompatibility.Exit; }
        }

        public IDictionary<string, object> GetAnalytics()
        {
            // Interlocked.Read returns an untorn 64-bit value even in a 32-bit process, and each
            // value is boxed as a long.
            return new Dictionary<string, object>
            {
                { "Number of times To be processed flag is set", Interlocked.Read(ref this.yesFlaggedImages) },
                { "Number of times Not to be processed flag is set", Interlocked.Read(ref this.noFlaggedImages) },
                { "Number of times May be processed flag is set", Interlocked.Read(ref this.maybeFlaggedImages) },
            };
        }

        public void UpdateFlaggedImages(ShouldProcess flag)
        {
            // Each call adds one to the matching counter, and a value other than Yes, No or Maybe
            // changes nothing.
            switch (flag)
            {
                case ShouldProcess.Yes:
                    Interlocked.Increment(ref this.yesFlaggedImages);
                    break;
                case ShouldProcess.No:
                    Interlocked.Increment(ref this.noFlaggedImages);
                    break;
                case ShouldProcess.Maybe:
                    Interlocked.Increment(ref this.maybeFlaggedImages);
                    break;
            }
        }
    }

    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class BrowsedImagesAnalyticsProvider : IAnalyticsProvider
    {
        private readonly IDopSelectionManager selectionManager;
        private readonly IMetadataHelper metadataHelper;
        /// <summary>
        /// Guids of items that became the primary selection, guarded by locking on the set itself
        /// because HashSet is not thread-safe.
        /// </summary>
        private readonly HashSet<Guid> browsedUniqueImages = new HashSet<Guid>();
        /// <summary>
        /// Counts every selection change, so selecting the same image three times adds three here
        /// but only one to the unique set.
        /// </summary>
        private long browsedImages;
        private long browsedGeotaggedImages;
        private long browsedUnsupportedImages;

        [ImportingConstructor]
        public BrowsedImagesAnalyticsProvider([NotNull] IDopSelectionManager selectionManager, [NotNull] IMetadataHelper metadataHelper)
        {
            this.selectionManager = selectionManager;
            this.metadataHelper = metadataHelper;
            // Subscribing in the constructor means counting starts as soon as the shared instance
            // is created.
            this.RegisterEvents();
        }

        public ProviderCompatibility Compatibility
        {
            get { return ProviderCompatibility.Exit; }
        }

        public IDictionary<string, object> GetAnalytics()
        {
            return new Dictionary<string, object>
            {
                { "Number of displayed images", Interlocked.Read(ref this.browsedImages) },
                { "Number of geotagged displayed images", Interlocked.Read(ref this.browsedGeotaggedImages) },
                { "Number of unsupported displayed images", Interlocked.Read(ref this.browsedUnsupportedImages) },
                { "Number of different displayed images", this.GetBrowsedUniqueImages() },
            };
        }

        private void UpdateBrowsedImages()
        {
            Interlocked.Increment(ref this.browsedImages);
        }

        private void UpdateBrowsedGeotaggedImages(IDopMetadataHolder metadataHolder)
        {
            // Counts only when the source is a metadata holder whose metadata the helper reports
            // as carrying GPS data.
            if (metadataHolder != null && this.metadataHelper.HasGpsInfo(metadataHolder.Metadata))
            {
                Interlocked.Increment(ref this.browsedGeotaggedImages);
            }
        }

        private void UpdateBrowsedUnsupportedImages(IDopItem item)
        {
            // An item counts as unsupported when its source exists and has a CannotProcessReason
            // set.
            if (item.Source != null && item.Source.CannotProcessReason.HasValue)
            {
                Interlocked.Increment(ref this.browsedUnsupportedImages);
            }
        }

        private void UpdateBrowsedUniqueImages(IDopItem item)
        {
            lock (this.browsedUniqueImages)
            {
                // Add ignores a Guid that is already present, so Count stays the number of
                // distinct items.
                this.browsedUniqueImages.Add(item.Guid);
            }
        }

        private int GetBrowsedUniqueImages()
        {
            lock (this.browsedUniqueImages)
            {
                return this.browsedUniqueImages.Count;
            }
        }

        private void RegisterEvents()
        {
            this.selectionManager.PrimarySelectedItemChanged += this.OnPrimarySelectedItemChanged;
        }

        private void OnPrimarySelectedItemChanged(object sender, PrimarySelectedItemChangedEventArgs args)
        {
            // When the new primary selection is null, such as after the selection is cleared, no
            // counter changes.
            IDopItem item = args.NewPrimarySelectedItem;
            if (item != null)
            {
                this.UpdateBrowsedImages();
                // The as cast yields null when the source is not a metadata holder, and
                // UpdateBrowsedGeotaggedImages then counts the item as not geotagged.
                this.UpdateBrowsedGeotaggedImages((object)item.Source as IDopMetadataHolder);
                this.UpdateBrowsedUnsupportedImages(item);
                this.UpdateBrowsedUniqueImages(item);
            }
        }
    }
}
