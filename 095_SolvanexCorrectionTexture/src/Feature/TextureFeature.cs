/*
 * Decides whether the texture correction is unlocked by combining the licence state of two
 * film-pack features, and is shared as one instance by every importer. The `IsActivated` getter
 * reads both features on every call rather than caching, so a change in either feature's state
 * shows on the next read.
 */
using System;
using System.ComponentModel.Composition;
using PelveNex.Extensibility.Attributes;
using LandeZa.OpticsPro.Activation.Interfaces;

namespace Solvanex.Correction.Texture.Feature
{
    [ExportModuleType]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class TextureFeature : ITextureFeature
    {
        private readonly IFilmPack4Feature filmPack4Feature;
        private readonly IFilmPack5Feature filmPack5Feature;

        /// <summary>
        /// Both features are required, because `IsActivated` dereferences each of them without
        /// further null checks.
        /// </summary>
        [ImportingConstructor]
        internal TextureFeature(IFilmPack4Feature filmPack4Feature, IFilmPack5Feature filmPack5Feature)
        {
            if (filmPack4Feature == null)
                throw new ArgumentNullException("filmPack4Feature");
            if (filmPack5Feature == null)
                throw new ArgumentNullException("filmPack5Feature");

            this.filmPack4Feature = filmPack4Feature;
            this.filmPack5Feature = filmPack5Feature;
        }

        #region Events
        public event Action IsActivatedChanged;
        #endregion Events
        
        #region Properties
        #region IRestrictedFeature implementation
        public bool IsActivated
        {
            get
            {
                // Three independent ways to unlock, any one is enough: FilmPack 4 activated at
                // Elite, FilmPack 5 activated at Elite, or a FilmPack 5 Elite demo that has not
                // expired. Example: an expired FilmPack 5 Elite demo alone gives false.
                bool isActivated = filmPack4Feature.IsActivated && filmPack4Feature.Edition == Edition.Elite;
                bool isActivated2 = this.filmPack5Feature.IsActivated && this.filmPack5Feature.Edition == Edition.Elite;
                bool isDemo =  this.filmPack5Feature.IsDemo && !this.filmPack5Feature.IsExpired && this.filmPack5Feature.Edition == Edition.Elite;

                return isActivated || isActivated2 || isDemo;
            }
        }
        #endregion IRestrictedFeature implementation
        #endregion Properties

    }
}
