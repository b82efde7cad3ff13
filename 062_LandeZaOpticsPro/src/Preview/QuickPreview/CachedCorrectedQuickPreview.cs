/*
 * Wraps an entry of the corrected-preview cache as a quick preview, exposing its bitmap and the
 * scale back to full size.
 */
using System;
using LandeZa.OpticsPro.Interfaces.Cache;
using LandeZa.OpticsPro.Interfaces.Preview;
using PelveNex.CorrectionEngine.Interfaces.Image;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.Preview.QuickPreview
{
    public class CachedCorrectedQuickPreview : IQuickPreview, IQuickPreviewGenerator
    {
        private readonly IPreviewCachedImage cachedPreview;

        private CachedCorrectedQuickPreview([NotNull] IPreviewCachedImage cachedPreview)
        {
            this.cachedPreview = cachedPreview;

            // Scale is an exponent. For example, a cached 750×500 image at Scale 3 gives
            // ImageScale 8 and FullSize 6000×4000.
            ImageScale = (float)Math.Pow(2d, this.cachedPreview.Scale);
            FullSize = new System.Drawing.Size((int)(this.cachedPreview.CachedImageSize.Width * ImageScale),
                                               (int)(this.cachedPreview.CachedImageSize.Height * ImageScale));
        }

        public static IQuickPreview GetFromCache([NotNull] ICorrectedPreviewCache correctedPreviewCache, Guid id)
        {
            IPreviewCachedImage preview;

            // Returns null when the cache has no entry for the id, so the caller can fall back to
            // another preview.
            return correctedPreviewCache.TryGetItem(id, out preview) ? new CachedCorrectedQuickPreview(preview) : null;
        }

        /// <summary>
        /// Yields null while the cached entry's ICC flag is false.
        /// </summary>
        public IImage Image => cachedPreview.IsIccApplied ? cachedPreview.Bitmap : null;
        public float ImageScale { get; private set; }
        public System.Drawing.Size FullSize { get; private set; }

        public event Action<IQuickPreview> ImageUpdated;

        /// <summary>
        /// Loads the cached bitmap and then always raises ImageUpdated, even if Image stays null.
        /// </summary>
        public void ProcessPreview()
        {
            // nor the widest but the easiest way to make sure image is in memory
            cachedPreview.LoadBitmap();

            RaiseImageUpdated();
        }

        private void RaiseImageUpdated() => ImageUpdated?.Invoke(this);
    }
}
