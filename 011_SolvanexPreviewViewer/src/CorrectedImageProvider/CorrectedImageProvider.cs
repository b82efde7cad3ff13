/*
 * Keeps one corrected image in step with the current source image. Whenever the source provider
 * reports a new source image, the factory builds a fresh corrected image from it, together with
 * the filter, the coordinates converter factory and the events queue, and that image replaces the
 * old one. Subscribers to CorrectedImageChanged receive the old and the new image, and afterwards
 * the old one is disposed if it is disposable. The constructor subscribes and builds the first
 * image at once, and Dispose unsubscribes and clears the image.
 */
namespace Solvanex.Preview.Viewer.CorrectedImageProvider
{
    using System;

    using LandeZa.OpticsPro.Interfaces.Preview;

    using Solvanex.Viewer.Interfaces.Helpers;
    using Solvanex.Viewer.Interfaces.Image;
    using Solvanex.Preview.Interfaces.Factories;
    using Solvanex.Preview.Interfaces.Scheduler;

    using PostSharp.Patterns.Contracts;

    public class CorrectedImageProvider : ICorrectedImageProvider
    {
        private readonly ISourceImageProvider sourceImageProvider;
        private readonly ICorrectedImageFactory correctedImageFactory;
        private readonly ICorrectionFilter correctionFilter;
        private readonly ICoordinatesConverterFactory coordinatesConverterFactory;
        private readonly IEventsQueue eventsQueue;
        private ICorrectedImage correctedImage;

        public CorrectedImageProvider([NotNull] ISourceImageProvider sourceImageProvider,
            [NotNull] ICorrectedImageFactory correctedImageFactory,
            [NotNull] ICorrectionFilter correctionFilter,
            [NotNull] ICoordinatesConverterFactory coordinatesConverterFactory,
            [NotNull] IEventsQueue eventsQueue)
        {
            this.sourceImageProvider = sourceImageProvider;
            this.correctedImageFactory = correctedImageFactory;
            this.correctionFilter = correctionFilter;
            this.coordinatesConverterFactory = coordinatesConverterFactory;
            this.eventsQueue = eventsQueue;

            RegisterSourceImageEvents();
            // Builds the first corrected image from whatever the provider holds now, with null as
            // the old image, because no change event has fired yet.
            UpdateSourceImage(null, SourceImageProvider.SourceImage);
        }

        public event ValueChangedHandler<ICorrectedImage> CorrectedImageChanged;

        public ICorrectedImage CorrectedImage
        {
            get
            {
                return this.correctedImage;
            }
            private set
            {
                var oldCorrectedImage = correctedImage;
                if (oldCorrectedImage != value)
                {
                    correctedImage = value;

                    // Listeners are told before the old image is disposed, so they can still use
                    // it while they handle the change.
                    CorrectedImageChanged.Raise(oldCorrectedImage, value);

                    (oldCorrectedImage as IDisposable)?.Dispose();
                }
            }
        }

        protected ISourceImageProvider SourceImageProvider { get { return sourceImageProvider;} }

        protected ICorrectionFilter CorrectionFilter { get { return correctionFilter; } }
        
        public virtual void Dispose()
        {
            UnregisterSourceImageEvents();

            // Assigning null raises CorrectedImageChanged with the last image as the old value and
            // then disposes that image.
            CorrectedImage = null;
        }

        /// <summary>
        /// Hook for subclasses that runs before each corrected image is built. It also runs from
        /// this constructor, before any subclass constructor body has run.
        /// </summary>
        protected virtual void OnSourceImageUpdating(ISourceImage oldImage, ISourceImage newImage)
        {
        }

        private void RegisterSourceImageEvents()
        {
            sourceImageProvider.SourceImageChanged += OnSourceImageChanged;
        }

        private void UnregisterSourceImageEvents()
        {
            sourceImageProvider.SourceImageChanged -= OnSourceImageChanged;
        }

        private void OnSourceImageChanged(EventArgs<ISourceImage> args)
        {
            UpdateSourceImage(args.OldValue, args.NewValue);
        }

        private void UpdateSourceImage(ISourceImage oldImage, ISourceImage newImage)
        {
            OnSourceImageUpdating(oldImage, newImage);

            UpdateCorrectedImage(newImage);

        }

        private void UpdateCorrectedImage(ISourceImage sourceImage)
        {
            // The factory receives the new source image even when it is null, and whatever the
            // factory returns replaces the current corrected image.
            CorrectedImage = correctedImageFactory.Create(sourceImage, correctionFilter, coordinatesConverterFactory, eventsQueue);
        }
    }
}
