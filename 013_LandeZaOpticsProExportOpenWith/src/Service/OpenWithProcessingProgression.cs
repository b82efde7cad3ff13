/*
 * Combines several progressions into one and adds image counts. The counts are taken live from a
 * separate processing progression, so they move as processing advances rather than being fixed
 * when the object is built.
 */
namespace LandeZa.OpticsPro.Export.OpenWith.Service
{
    using System;
    using System.Collections.Generic;

    using Solvanex.Export.Common.Progression;

    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Progression;

    internal class OpenWithProcessingProgression : MultipleProgression
    {
        private readonly IMultipleProgression processingProgression;

        /// <summary>
        /// The progressions go to the base class unchecked, while a null application or processing
        /// progression is rejected.
        /// </summary>
        public OpenWithProcessingProgression(IApplication application, IEnumerable<IProgression> progressions, IMultipleProgression processingProgression)
            : base(progressions)
        {
            if (application == null)
            {
                throw new ArgumentNullException("application");
            }

            if (processingProgression == null)
            {
                throw new ArgumentNullException("processingProgression");
            }

            this.Application = application;
            this.processingProgression = processingProgression;
        }        

        public IApplication Application { get; private set; }

        public int ImageCount { get { return this.processingProgression.ProgressionCount; } }

        /// <summary>
        /// Counts only progressions that finished without errors, so failed images are excluded.
        /// For example, 5 images with 1 failure and 4 completed gives 4 of 5.
        /// </summary>
        public int ProcessedImageCount { get { return this.processingProgression.FinishedWithoutErrorsCount; } }
    }
}
