/*
 * Builds thumbnails for database input items. The constructor reads the bounding size and
 * processing priority from application settings and creates one CustomizeContextThumbnailProvider.
 * The provider gets a thumbnail correction filter and ComputeThumbnailSize as its scale callback.
 * GetThumbnail passes that shared provider, the bounding size, the minimal scale and the injected
 * services to a new DopInputItemThumbnail for each item. Objects that are not IDopInputItem, items
 * without a Source, and failures during construction all yield null.
 */
namespace LandeZa.OpticsPro.Thumbnail
{
    using System;
    using System.ComponentModel.Composition;
    using System.Drawing;

    using Solvanex.Preview.Interfaces;
    using Solvanex.Preview.Interfaces.Factories;

    using LandeZa.OpticsPro.Caching;
    using LandeZa.OpticsPro.CorrectionEngine.Settings;
    using LandeZa.OpticsPro.CorrectionFilters;
    using LandeZa.OpticsPro.CustomizationContext;
    using LandeZa.OpticsPro.Database.EF;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Preferences;
    using LandeZa.OpticsPro.Interfaces.Preview;
    using LandeZa.OpticsPro.Interfaces.Thumbnail;

    using PelveNex.CorrectionEngine.Settings.Interfaces;
    using PelveNex.Extensibility;
    using PelveNex.Helpers;
    using PelveNex.Logger.Extension;

    using PostSharp.Patterns.Contracts;

    /// <summary>
    /// Shared, so a single provider instance serves every thumbnail this builder creates.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class DopInputItemThumbnailBuilder : IThumbnailBuilder
    {
        /// <summary>
        /// Lower bound on the engine scale, used by ComputeThumbnailSize and passed to each
        /// DopInputItemThumbnail.
        /// </summary>
        internal const uint ThumbnailMinimalScale = 5;

        private readonly Size thumbnailBoundingSize;
        private readonly Solvanex.Preview.Interfaces.IPreviewService previewService;
        private readonly IThumbnailService thumbnailService;
        private readonly IItemSourceCheckingService sourceCheckingService;
        private readonly IIccHelperService iccHelperService;
        private readonly ThumbnailCache thumbnailCache;
        private readonly ICustomizeContextService customizeContextService;
        private readonly IDopSelectionManager selectionManager;
        private readonly IPreviewSourceFactory previewSourceFactory;
        private readonly ICorrectionSettingsService correctionSettingsService;
        /// <summary>
        /// Created once, enabled in the constructor and shared by all returned thumbnails, so
        /// disposing it affects all of them.
        /// </summary>
        private readonly CustomizeContextThumbnailProvider thumbnailProvider;

        [ImportingConstructor]
        public DopInputItemThumbnailBuilder(
            [NotNull] Solvanex.Preview.Interfaces.IPreviewService previewService,
            [NotNull] LandeZa.OpticsPro.Interfaces.Preview.IPreviewService viewerPreviewService, 
            [NotNull] IThumbnailService thumbnailService, 
            [NotNull] IItemSourceCheckingService sourceCheckingService,
            [NotNull] IIccHelperService iccHelperService,
            [Import("ThumbnailCache", typeof(ICacheModule)), NotNull] ThumbnailCache thumbnailCache,
            [NotNull] ICustomizeContextService customizeContextService,
            [NotNull] IDopSelectionManager selectionManager,
            [NotNull] IPreviewSourceFactory previewSourceFactory,
            [NotNull] ICorrectionSettingsService correctionSettingsService)
        {
            this.previewService = previewService;
            this.thumbnailService = thumbnailService;
            this.sourceCheckingService = sourceCheckingService;
            this.iccHelperService = iccHelperService;
            this.thumbnailCache = thumbnailCache;
            this.customizeContextService = customizeContextService;
            this.selectionManager = selectionManager;
            this.previewSourceFactory = previewSourceFactory;
            this.correctionSettingsService = correctionSettingsService;

            var thumbnailProcessingPriority = Properties.Settings.Default.ThumbnailProcessingPriority;

            this.thumbnailBoundingSize = Properties.Settings.Default.ThumbnailBoundingSize64;
            var correctionFilter = new ThumbnailCorrectionFilter("Thumbnail", "AdobeRGB");

            // ComputeThumbnailSize is passed as a delegate, so the provider asks this builder for
            // a scale for each image size. Processing uses the configured priority and low
            // quality.
            this.thumbnailProvider = new CustomizeContextThumbnailProvider(
                this.customizeContextService,
                viewerPreviewService,
                correctionFilter,
                ComputeThumbnailSize,
                null,
                thumbnailProcessingPriority,
                QualityMode.LowQuality);

            // Enabled at construction, so the provider is active before the first thumbnail is
            // requested.
            this.thumbnailProvider.IsEnabled = true;
        }

        public Type CompatibilityType
        {
            // Reports the concrete EFDOPInputItem type, while GetThumbnail accepts any
            // IDopInputItem.
            get { return typeof(EFDOPInputItem); }
        }

        /// <summary>
        /// Exceptions from constructing the thumbnail are logged and turned into a null result.
        /// </summary>
        public IThumbnail GetThumbnail(IHasThumbnail hasThumbnailObject)
        {
            try
            {
                var inputItem = hasThumbnailObject as IDopInputItem;
                if ((inputItem != null) && (inputItem.Source != null))
                {
                    return new DopInputItemThumbnail(
                        inputItem,
                        this.thumbnailProvider,
                        this.thumbnailBoundingSize,
                        ThumbnailMinimalScale,
                        this.previewService,
                        this.thumbnailService,
                        this.sourceCheckingService,
                        this.iccHelperService,
                        this.thumbnailCache,
                        this.customizeContextService,
                        this.selectionManager,
                        this.previewSourceFactory,
                        this.correctionSettingsService,
                        DispatcherHelper.Instance);
                }
            }
            catch (Exception ex)
            {
                Log.Helper.Thumbnail().Error(ex, "Could not create IThumbnail item");
            }
            return null;
        }

        /// The computation is based on <see cref="ThumbnailMinimalScale"/> and
        /// the thumbnail bounding size.
        private uint ComputeThumbnailSize(Size size)
        {
            // Only the smaller side of the bounding size is passed, with the minimal scale and the
            // image size, and the helper's result is returned unchanged. Example: a bounding size
            // of 120 by 90 passes 90.
            var optimalBoundingScale = EngineScalesHelper.Instance.GetOptimalBoundingScale(
                size,
                ThumbnailMinimalScale,
                Math.Min(this.thumbnailBoundingSize.Width, this.thumbnailBoundingSize.Height));
            return optimalBoundingScale;
        }
    }
}
