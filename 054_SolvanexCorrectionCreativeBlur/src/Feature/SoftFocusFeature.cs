/*
 * Decides whether the soft-focus mode is unlocked from the injected filmPack5 feature alone. The
 * check is re-evaluated on every read, and IsActivatedChanged is declared but never raised here.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.Extensibility;
// ReSharper disable InconsistentNaming

namespace Solvanex.Correction.CreativeBlur.Feature
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SoftFocusFeature : ISoftFocusFeature
    {
        #region Constructor & Fields

        private readonly IFilmPack5Feature filmPack5Feature;

        [ImportingConstructor]
        internal SoftFocusFeature(IFilmPack5Feature filmPack5Feature)
        {
            if (filmPack5Feature == null)
                throw new ArgumentNullException(nameof(filmPack5Feature));
            
            this.filmPack5Feature = filmPack5Feature;
        }

        #endregion

        #region Implementation of ISoftFocusFeature
        
        public event Action IsActivatedChanged;

        #endregion

        #region Implementation of IFeature
        
        public bool IsActivated
        {
            get
            {
                // This test depends only on IsValid and the Elite edition. Unlike the
                // creative-blur check, it ignores any filmPack4 feature.
                return (this.filmPack5Feature.IsValid && this.filmPack5Feature.Edition == Edition.Elite);
            }
        }
        #endregion
    }
}
