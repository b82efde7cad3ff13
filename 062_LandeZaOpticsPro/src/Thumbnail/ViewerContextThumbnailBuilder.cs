/*
 * Supplies thumbnails for ViewerContext objects as one shared composition part. When a context has
 * an intermediate preview filter, GetThumbnail builds a provider around a clone of that filter and
 * wraps it in a ViewerContextThumbnail over the item's own thumbnail. Otherwise it returns the
 * item's thumbnail directly. The provider sizes its input through ComputeThumbnailSize, which uses
 * the bounding size and priority read from settings at construction.
 */
using System;
using System.ComponentModel.Composition;
using System.Drawing;
using LandeZa.OpticsPro.CustomizationContext;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Preview;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using LandeZa.OpticsPro.Properties;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.UI.UI.Viewing;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.Thumbnail
{
    /// <summary>
    /// With the shared creation policy, every importer receives the same instance, so the fields
    /// are set once in the constructor and only read afterwards.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    class ViewerContextThumbnailBuilder : IThumbnailBuilder, IModuleBase, ISharedModule
    {
        internal const uint ThumbnailMinimalScale = 5;

        private readonly int processingPriority;

        private readonly Size thumbnailBoundingSize;
        private readonly IThumbnailService thumbnailService;
        private readonly ICustomizeContextService customizeContextService;
        private readonly IPreviewService previewService;

        /// <summary>
        /// A null service throws before any field is assigned, so a constructed builder never holds
        /// a null service; settings are read only here.
        /// </summary>
        [ImportingConstructor]
        public ViewerContextThumbnailBuilder(IThumbnailService thumbnailService, ICustomizeContextService customizeContextService, IPreviewService previewService)
        {
            if (thumbnailService == null)
            {
                throw new ArgumentNullException("thumbnailService");
            }

            if (customizeContextService == null)
            {
                throw new ArgumentNullException("customizeContextService");
            }

            if (previewService == null)
            {
                throw new ArgumentNullException("previewService");
            }

            this.thumbnailService = thumbnailService;

            thumbnailBoundingSize = Settings.Default.ThumbnailBoundingSize64;
            processingPriority = Settings.Default.ThumbnailProcessingPriority;

            this.customizeContextService = customizeContextService;
            this.previewService = previewService;
        }

        /// <inheritdoc />
        public Type CompatibilityType
        {
            // GetThumbnail still rechecks this with a cast and returns null for any other object,
            // including null.
            get { return typeof(ViewerContext); }
        }

        /// <inheritdoc />
        public IThumbnail GetThumbnail(IHasThumbnail hasThumbnailObject)
        {
            // Any exception, including one from the fallback item thumbnail, is logged and turned
            // into a null result.
            try
            {
                ViewerContext viewerContext = hasThumbnailObject as ViewerContext;

                if (viewerContext != null)
                {
                    // An invalid corrected item yields no thumbnail at all, not even the item's
                    // plain one.
                    if (!viewerContext.CorrectedItem.IsValid())
                    {
                        return null;
                    }

                    if (viewerContext.IntermediatePreviewFilter != null)
                    {
                        // The provider receives a clone of the filter rather than the context's
                        // own filter instance.
                        var contextThumbnailProvider = new CustomizeContextThumbnailProvider(
                            customizeContextService,
                            previewService,
                            (ICorrectionFilter)viewerContext.IntermediatePreviewFilter.Clone(),
                            ComputeThumbnailSize,
                            null,
                            processingPriority,
                            QualityMode.Default);
                        contextThumbnailProvider.IsEnabled = true;

                        try
                        {
                            return new ViewerContextThumbnail(thumbnailService, contextThumbnailProvider, viewerContext.CorrectedItem.Item.GetThumbnail());
                        }
                        catch (Exception ex)
                        {
                            // The provider is disposed here because nothing else holds it; control
                            // then falls through to the plain item thumbnail.
                            contextThumbnailProvider.Dispose();
                            Log.Helper.Thumbnail().Error(ex, "ViewerContextThumbnail creation failed");
                        }
                    }
                    // Reached when there is no intermediate filter or when building the filtered
                    // wrapper failed.
                    return viewerContext.CorrectedItem.Item.GetThumbnail();
                }
            }
            catch (Exception e)
            {
                Log.Helper.Thumbnail().Error(e, "Could not create IThumbnail item");
            }

            return null;
        }

        /// <summary>
        ///     define the size of the input image to reach depending on the target size
        /// </summary>
        /// <param name="size">The source image size</param>
        /// <returns>The scale to apply</returns>
        private uint ComputeThumbnailSize(Size size)
        {
            // Only the smaller side of the bounding size is passed. For example, a 64x48 bounding
            // size passes 48, along with the minimal scale, and the helper's chosen scale is
            // returned unchanged.
            return EngineScalesHelper.Instance.GetOptimalBoundingScale(
                size,
                ThumbnailMinimalScale,
                Math.Min(thumbnailBoundingSize.Width, thumbnailBoundingSize.Height));
        }
    }
}
