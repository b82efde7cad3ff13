namespace Solvanex.Correction.Toning.Feature
{
    using System;
    using System.Linq;

    using System.Collections.Generic;

    using System.ComponentModel.Composition;

    using LandeZa.OpticsPro.Activation.Interfaces;
    using PelveNex.Extensibility;

    using LandeZa.OpticsPro.Activation;

    /// <summary>
    /// The toning feature.
    /// </summary>
    [LandeZaGlue(Components = Platforms.Win | Platforms.Mac, AttributesOnly = false)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ToningFeature : IToningFeature
    {
        /// <summary>
        /// The minimal major version of the FilmPack feature.
        /// </summary>
        private const int MinimalMajorVersion = 2;

        /// <summary>
        /// The FilmPack features.
        /// </summary>
        private readonly IEnumerable<IFilmPackFeature> features;

        /// <summary>
        /// Initializes a new instance of the <see cref="ToningFeature"/> class.
        /// </summary>
        /// <param name="features">The features.</param>
        [ImportingConstructor]
        internal ToningFeature([ImportMany] IEnumerable<IFilmPackFeature> features)
        {
            // An empty set of imports is accepted; IsActivated is then always false.
            if (features == null)
            {
                throw new ArgumentNullException("features");
            }

            this.features = features;
        }

        /// <summary>
        /// Occurs when <see cref="IsActivated"/> changes.
        /// </summary>
        public event Action IsActivatedChanged;

        #region Implementation of IFeature

        /// <summary>
        /// Gets a value indicating whether the <see cref="IFeature"/> is permitted.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the <see cref="IFeature"/> is permitted; otherwise, <c>false</c>.
        /// </value>
        public bool IsActivated
        {
            get
            {
                // Toning is on if any imported FilmPack feature is valid with major version 2 or
                // higher; for example, a valid 1.x next to an invalid 3.x gives false. This type
                // never raises IsActivatedChanged.
                return this.features.Any(f => f.IsValid && f.Version.Major >= ToningFeature.MinimalMajorVersion);
            }
        }

        #endregion
    }
}
