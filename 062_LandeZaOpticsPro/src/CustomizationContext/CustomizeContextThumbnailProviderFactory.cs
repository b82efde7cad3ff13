/*
 * Builds thumbnail providers for the customization context. The composition container supplies the
 * customize-context and preview services once, and null for either is rejected. Each call then
 * passes both services, together with the caller's filter, scale and region callbacks, priority
 * and quality mode, into a new provider.
 */
using System;
using System.ComponentModel.Composition;
using System.Drawing;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.CustomizationContext;
using LandeZa.OpticsPro.Interfaces.Preview;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.CustomizationContext
{
    /// <summary>
    /// The shared policy gives one instance per container, so every provider created here receives
    /// the same two service instances.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CustomizeContextThumbnailProviderFactory : ICustomizeContextThumbnailProviderFactory, ISharedModule
    {
        /// <summary>
        /// The constructor is private, so instances come from the composition container rather than
        /// from new.
        /// </summary>
        [ImportingConstructor]
        private CustomizeContextThumbnailProviderFactory(ICustomizeContextService customizeContextService, IPreviewService previewService)
        {
            if (customizeContextService == null)
            {
                throw new ArgumentNullException(nameof(customizeContextService));
            }
            if (previewService == null)
            {
                throw new ArgumentNullException(nameof(previewService));
            }
            _customizeContextService = customizeContextService;
            _previewService = previewService;
        }

        public ICustomizeContextThumbnailProvider CreateThumbnailProvider(ICorrectionFilter filter,
            Func<Size, uint> computeScale, Func<Size, ImageRotation, uint, Rectangle> computeRoi, int priority,
            QualityMode qualityMode)
        {
            // No caching: each call returns a separate provider.
            return new CustomizeContextThumbnailProvider(_customizeContextService, _previewService, filter, computeScale, computeRoi, priority,
                qualityMode);
        }

        private readonly ICustomizeContextService _customizeContextService;

        private readonly IPreviewService _previewService;
    }
}
