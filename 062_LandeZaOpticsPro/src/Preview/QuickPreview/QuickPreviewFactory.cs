/*
 * Chooses a quick preview for an item. It uses a cached corrected preview when one exists for the
 * item's Guid, and otherwise an as-shot preview rendered from the file.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Cache;
using LandeZa.OpticsPro.Interfaces.Preview;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Logger.Extension;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.Preview.QuickPreview
{
    [ExportModuleType, PartCreationPolicy(CreationPolicy.Shared)]
    public class QuickPreviewFactory : IQuickPreviewFactory, ISharedModule
    {
        private readonly ICorrectedPreviewCache correctedPreviewCache;

        [ImportingConstructor]
        public QuickPreviewFactory([NotNull] ICorrectedPreviewCache correctedPreviewCache)
        {
            this.correctedPreviewCache = correctedPreviewCache;
        }

        public IQuickPreview GetQuickPreview([NotNull] IDopItem item, PreviewPriority previewPriority)
        {
            IQuickPreview preview;

            // A source that reports itself unavailable gets no preview. A null source passes this
            // check and reaches the constructors.
            if (item.Source != null && item.Source.IsAvailable == false)
                return null;

            // Low-priority requests get no preview at all, not even a cached one.
            if (previewPriority == PreviewPriority.BelowNormal)
                return null;

            preview = CachedCorrectedQuickPreview.GetFromCache(correctedPreviewCache, item.Guid);

            if (preview == null)
            {
                try
                {
                    // The constructor throws for non-file sources or missing dimensions; the error
                    // is logged and null is returned.
                    preview = new AsShotQuickPreview(item);
                }
                catch (Exception ex)
                {
                    Log.Helper.Preview().Error(ex, "Unable to create AsShotQuickPreview for {0}", item.Name);
                }
            }

            return preview;
        }
    }
}
