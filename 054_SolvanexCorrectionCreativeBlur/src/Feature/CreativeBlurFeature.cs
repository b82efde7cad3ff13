/*
 * Decides whether the creative blur correction is unlocked, using the two film-pack activation
 * features injected through MEF. Both features must be supplied, and the answer is computed fresh
 * on every read of IsActivated, so it follows their current state. The class declares
 * IsActivatedChanged but never raises it.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.Extensibility;
// ReSharper disable InconsistentNaming

namespace Solvanex.Correction.CreativeBlur.Feature
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class CreativeBlurFeature : ICreativeBlurFeature
    {
        #region Constructor & Fields

        private readonly IFilmPack4Feature filmPack4Feature;
        private readonly IFilmPack5Feature filmPack5Feature;

        /// <summary>
        /// The importing constructor rejects a null feature at once, so IsActivated can dereference
        /// both fields freely.
        /// </summary>
        [ImportingConstructor]
        internal CreativeBlurFeature(IFilmPack4Feature filmPack4Feature, IFilmPack5Feature filmPack5Feature)
        {
            if (filmPack4Feature == null)
                throw new ArgumentNullException(nameof(filmPack4Feature));

            if (filmPack5Feature == null)
                throw new ArgumentNullException(nameof(filmPack5Feature));
            
            this.filmPack4Feature = filmPack4Feature;
            this.filmPack5Feature = filmPack5Feature;
        }

        #endregion

        #region Implementation of ICreativeBlurFeature
        
        public event Action IsActivatedChanged;

        #endregion

        #region Implementation of IFeature
        
        public bool IsActivated
        {
            get
            {
                // Any one of three cases grants access, and each requires the Elite edition: an
                // activated filmPack4 feature, an activated filmPack5 feature, or a filmPack5 demo
                // that has not expired. An activated filmPack5 feature in any other edition gives
                // false.
                return (this.filmPack4Feature.IsActivated && this.filmPack4Feature.Edition == Edition.Elite) ||
                       (this.filmPack5Feature.IsActivated && this.filmPack5Feature.Edition == Edition.Elite) ||
                       (this.filmPack5Feature.IsDemo && this.filmPack5Feature.IsExpired == false &&
                        this.filmPack5Feature.Edition == Edition.Elite);
            }
        }
        #endregion
    }
}
