namespace Solvanex.Correction.Toning.Feature
{
    using System;
    using System.ComponentModel.Composition;

    using LandeZa.OpticsPro.Activation.Interfaces;

    using PelveNex.Extensibility;
    using LandeZa.OpticsPro.Activation;

    /// <summary>
    /// The split toning feature.
    /// </summary>
    [LandeZaGlue(Components = Platforms.Win | Platforms.Mac, AttributesOnly = false)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class SplitToningFeature : ISplitToningFeature
    {
        /// <summary>
        /// The film pack 5 feature.
        /// </summary>
        private readonly IFilmPack5Feature filmPack5Feature;

        /// <summary>
        /// Initializes a new instance of the <see cref="SplitToningFeature"/> class.
        /// </summary>
        /// <param name="filmPack5Feature">The film pack 5 feature.</param>
        [ImportingConstructor]
        internal SplitToningFeature(IFilmPack5Feature filmPack5Feature)
        {
            // The constructor subscribes to Reloaded, so this feature lives as long as the
            // FilmPack 5 feature it listens to.
            if (filmPack5Feature == null)
            {
                throw new ArgumentNullException("filmPack5Feature");
            }

            this.filmPack5Feature = filmPack5Feature;
            // IsActivated is computed on each read, so a licence reload is the only change that
            // raises IsActivatedChanged here.
            this.filmPack5Feature.Reloaded += this.OnFilmPack5FeatureReloaded;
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
                // Split toning needs a valid FilmPack 5 licence of the PremiumPlus edition; a
                // valid licence of any other edition leaves it off.
                return this.filmPack5Feature.IsValid && this.filmPack5Feature.Edition == Edition.Elite;
            }
        }

        /// <summary>
        /// Called when [film pack5 feature reloaded].
        /// </summary>
        /// <param name="obj">The object.</param>
        private void OnFilmPack5FeatureReloaded(IFeature obj)
        {
            this.RaiseIsActivatedChanged();
        }

        /// <summary>
        /// Raises the is activated changed.
        /// </summary>
        private void RaiseIsActivatedChanged()
        {
            // The handler is copied to a local first, so a subscriber removed on another thread
            // between the check and the call cannot cause a null call.
            var handler = this.IsActivatedChanged;
            if (handler != null)
            {
                handler();
            }
        }

        #endregion
    }
}
