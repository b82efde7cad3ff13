/*
 * Builds SourceImage objects for dop items. Each one receives the same preview source factory,
 * correction settings service, thumbnail service and metadata factories that were given to this
 * factory's constructor. The metadata factory sequence is stored as given, and each SourceImage
 * enumerates it again to create its own metadata objects. A source that is not a file makes Create
 * throw ArgumentException from the SourceImage constructor.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using Solvanex.Preview.Interfaces.Factories;
using Solvanex.Viewer.Interfaces.Image;
using PostSharp.Patterns.Contracts;
using Solvanex.Interfaces.Image.Metadata;

namespace Solvanex.Preview.Viewer.Image
{
    public class SourceImageFactory : ISourceImageFactory
    {
        private readonly IPreviewSourceFactory previewSourceFactory;
        private readonly ICorrectionSettingsService correctionSettingsService;
        private readonly IThumbnailService thumbnailService;
        private readonly IEnumerable<IMetadataFactory> metadataFactories;

        public SourceImageFactory([NotNull] IPreviewSourceFactory previewSourceFactory, 
            [NotNull] ICorrectionSettingsService correctionSettingsService, 
            [NotNull] IThumbnailService thumbnailService,
            [NotNull] IEnumerable<IMetadataFactory> metadataFactories)
        {
            this.previewSourceFactory = previewSourceFactory;
            this.correctionSettingsService = correctionSettingsService;
            this.thumbnailService = thumbnailService;
            this.metadataFactories = metadataFactories;
        }

        public ISourceImage Create(IDopItem source)
        {
            return new SourceImage(source, previewSourceFactory, correctionSettingsService, thumbnailService, metadataFactories);
        }
    }
}
