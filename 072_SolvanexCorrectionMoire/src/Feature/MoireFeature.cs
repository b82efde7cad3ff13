/*
 * Reports whether the moire correction is available and re-raises the injected optics feature's
 * reload notifications as the parameterless IsActivatedChanged event. IsActivated is computed on
 * every read rather than cached, so listeners read it again after the event.
 */
using System;
using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.Extensibility;
using System.ComponentModel.Composition;

namespace Solvanex.Correction.Moire.Feature
{
    /// <summary>
    /// Management class that tells if OPP Feature is activated
    /// </summary>
    [Shared]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MoireFeature : IMoireFeature
    {
        private readonly IOpticsProFeature opticsProFeature;

        [ImportingConstructor]
        internal MoireFeature(IOpticsProFeature opticsProFeature)
        {
            if (opticsProFeature == null)
            {
                throw new ArgumentNullException("opticsProFeature");
            }

            this.opticsProFeature = opticsProFeature;
            this.opticsProFeature.Reloaded += OnReloaded;
        }

        public event Action IsActivatedChanged;

        /// <summary>
        /// Gets a value indicating whether the feature is activated.
        /// </summary>
        public bool IsActivated
        {
            // True in demo mode or for the Elite edition; any other edition outside demo gives
            // false.
            get { return opticsProFeature.IsDemo || opticsProFeature.Edition == Edition.Elite; }
        }

        private void OnReloaded(IFeature obj)
        {
            // The local copy keeps the null check and the call on one snapshot if a subscriber
            // detaches in between; the event fires on each reload even when IsActivated is
            // unchanged.
            var handler = IsActivatedChanged;

            if (handler != null)
            {
                handler();
            }
        }
    }
}
