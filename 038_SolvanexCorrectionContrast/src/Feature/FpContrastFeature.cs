/*
 * Reports whether the contrast feature is unlocked, based on the injected feature being valid and
 * of the Elite edition. It also turns that feature's Reloaded event into IsActivatedChanged so
 * that listeners can read IsActivated again.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Activation.Interfaces;

namespace Solvanex.Correction.Contrast.Feature
{
    /// <summary>
    /// With the shared creation policy, the container hands every importer the same instance.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class FpContrastFeature : IFpContrastFeature
    {
        private readonly IFilmPack5Feature filmPack5Feature;

        [ImportingConstructor]
        internal FpContrastFeature(IFilmPack5Feature filmPack5Feature)
        {
            if (filmPack5Feature == null)
                throw new ArgumentNullException("filmPack5Feature");

            this.filmPack5Feature = filmPack5Feature;
            this.filmPack5Feature.Reloaded += OnReloaded;
        }

        public bool IsActivated
        {
            get
            {
                // Both checks must pass, so a valid feature of any other edition reports false.
                return filmPack5Feature.IsValid && filmPack5Feature.Edition == Edition.Elite;
            }
        }

        public event Action IsActivatedChanged;

        private void OnReloaded(IFeature obj)
        {
            // Copying the delegate to a local first means that if the last subscriber leaves after
            // the null check, the call is not made on null.
            Action handler = this.IsActivatedChanged;
            if (handler != null)
                handler();
        }
    }
}
