/*
 * Wraps each corrected image from an inner provider in a QuickPreviewCorrectedImage, which also
 * receives the preview service, scheduler, events queue, preview source factory and corrected
 * preview cache. It listens to the inner provider's change event and builds a new wrapper for
 * every new image, while null stays null. Each wrapper is published through this provider's own
 * CorrectedImageChanged, and the previous wrapper is disposed afterwards. The constructor makes
 * the first wrapper for the inner provider's current image.
 */
using System;
using Solvanex.Preview.Viewer.Image;
using LandeZa.OpticsPro.Interfaces.Cache;
using Solvanex.Viewer.Interfaces.Helpers;
using Solvanex.Viewer.Interfaces.Image;
using PostSharp.Patterns.Contracts;
using Solvanex.Preview.Interfaces;
using Solvanex.Preview.Interfaces.Scheduler;
using Solvanex.Preview.Interfaces.Factories;

namespace Solvanex.Preview.Viewer.CorrectedImageProvider
{
    public class QuickPreviewCorrectedImageProvider : ICorrectedImageProvider
    {
        private readonly ICorrectedImageProvider correctedImageProvider;
        private readonly IPreviewService previewService;
        private readonly IProcessingScheduler processingScheduler;
        private readonly IEventsQueue eventQueue;
        private readonly IPreviewSourceFactory previewSourceFactory;
        private readonly ICorrectedPreviewCache cachedCorrectedPreviewCache;
        private QuickPreviewCorrectedImage correctedImage;

        public QuickPreviewCorrectedImageProvider([NotNull] ICorrectedImageProvider correctedImageProvider,
            [NotNull] IPreviewService previewService,
            [NotNull] IProcessingScheduler processingScheduler,
            [NotNull] IEventsQueue eventsQueue,
            [NotNull] IPreviewSourceFactory previewSourceFactory,
            [NotNull] ICorrectedPreviewCache cachedCorrectedPreviewCache
            )
        {
            this.correctedImageProvider = correctedImageProvider;
            this.previewService = previewService;
            this.processingScheduler = processingScheduler;
            eventQueue = eventsQueue;
            this.previewSourceFactory = previewSourceFactory;
            this.cachedCorrectedPreviewCache = cachedCorrectedPreviewCache;

            RegisterEvents();
            CorrectedImage = DecorateImage(this.correctedImageProvider.CorrectedImage);
        }

        public ICorrectedImage CorrectedImage
        {
            get { return correctedImage; }
            private set
            {
                if (correctedImage != value)
                {
                    var old = correctedImage;
                    // The 'as' cast stores null for any image that is not a
                    // QuickPreviewCorrectedImage. Every caller passes the result of DecorateImage,
                    // which is either a wrapper or null.
                    correctedImage = value as QuickPreviewCorrectedImage;

                    CorrectedImageChanged?.Invoke(new EventArgs<ICorrectedImage>(old, correctedImage));
                    // Listeners receive the old wrapper before it is disposed here.
                    old?.Dispose();
                }
            }
        }

        public event ValueChangedHandler<ICorrectedImage> CorrectedImageChanged;

        private void RegisterEvents()
        {
            correctedImageProvider.CorrectedImageChanged += OnCorrectedImageChanged;
        }

        private void UnregisterEvents()
        {
            correctedImageProvider.CorrectedImageChanged -= OnCorrectedImageChanged;
        }

        private void OnCorrectedImageChanged(EventArgs<ICorrectedImage> e)
        {
            CorrectedImage = DecorateImage(e.NewValue);
        }

        private QuickPreviewCorrectedImage DecorateImage(ICorrectedImage image)
        {
            if (image == null)
                return null;
            // A fresh wrapper is made on every change, even when the same inner image arrives
            // again.
            return new QuickPreviewCorrectedImage(image, previewService, processingScheduler, eventQueue, previewSourceFactory,cachedCorrectedPreviewCache);
        }

        public void Dispose()
        {
            UnregisterEvents();
            // Dispose unsubscribes and disposes the current wrapper. It leaves the field set and
            // raises no change event, unlike the setter.
            correctedImage?.Dispose();
        }
    }
}
