/*
 * Combines several progressions into one and carries the target application along with an image
 * count. Unlike the processing variant, the count is fixed when the object is constructed.
 */
namespace LandeZa.OpticsPro.Export.OpenWith.Service
{
    using System;
    using System.Collections.Generic;

    using Solvanex.Export.Common.Progression;

    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Progression;

    internal class OpenWithProgression : MultipleProgression
    {
        /// <summary>
        /// Only the application is null-checked here; the progressions go straight to the base
        /// class.
        /// </summary>
        public OpenWithProgression(IApplication application, IEnumerable<IProgression> progressions, uint imageCount)
            : base(progressions)
        {
            if (application == null)
            {
                throw new ArgumentNullException("application");
            }

            this.Application = application;
            this.ImageCount = imageCount;
        }

        public IApplication Application { get; private set; }

        public uint ImageCount { get; private set; }
    }
}
