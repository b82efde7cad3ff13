namespace Solvanex.Correction.Framing.Feature
{
    using System;
    using System.ComponentModel.Composition;

    using PostSharp.Extensibility;

    using LandeZa.OpticsPro.Activation.Interfaces;

    using PelveNex.Extensibility;

    /// <summary>
    /// Framing Feature.
    /// </summary>
    [HasInheritedAttribute]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class FramingFeature : IFramingFeature
    {
        #region Lifetime
        /// <summary>
        /// Initializes a new instance of the <see cref="FramingFeature"/> class.
        /// </summary>
        /// <param name="filmPack4Feature"> The film pack 4 feature. </param>
        /// <param name="filmPack5Feature"> The film pack 5 feature. </param>
        [ImportingConstructor]
        internal FramingFeature(IFilmPack4Feature filmPack4Feature, IFilmPack5Feature filmPack5Feature)
        {
            if (filmPack4Feature == null)
            {
                throw new ArgumentNullException("filmPack4Feature");
            }

            if (filmPack5Feature == null)
            {
                throw new ArgumentNullException("filmPack5Feature");
            }

            this.filmPack4Feature = filmPack4Feature;
            this.filmPack5Feature = filmPack5Feature;
        }
        #endregion

        #region Properties / IRestrictedFeature Members

        /// <summary>
        /// Gets a value indicating whether IsActivated.
        /// </summary>
        public bool IsActivated
        {
            get
            {
                // Activated by a licensed PRO edition of film pack 4, a licensed PRO edition of
                // film pack 5, or an unexpired PRO demo of film pack 5.
                var PRO = this.filmPack4Feature.IsActivated && this.filmPack4Feature.Edition == Edition.Elite;
                var PRO2 = this.filmPack5Feature.IsActivated && this.filmPack5Feature.Edition == Edition.Elite;
                // Only film pack 5 grants access in demo mode, and only until the demo expires.
                var DEMO_PRO2 = this.filmPack5Feature.IsDemo && !this.filmPack5Feature.IsExpired && this.filmPack5Feature.Edition == Edition.Elite;
                return PRO || PRO2 || DEMO_PRO2;
            }
        }

        /// <summary>
        /// The occurs when [is activated changed].
        /// </summary>
        public event Action IsActivatedChanged;
        #endregion

        #region Fields

        /// <summary>
        /// Film Pack 4 Feature.
        /// </summary>
        private readonly IFilmPack4Feature filmPack4Feature;

        /// <summary>
        /// Film Pack 5 Feature.
        /// </summary>
        private readonly IFilmPack5Feature filmPack5Feature;
        #endregion
    }
}
