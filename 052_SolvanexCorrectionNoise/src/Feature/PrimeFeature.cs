/*
 * Reports whether the prime noise method is unlocked, working it out from the OpticsPro feature's
 * demo flag and edition on every read. It is created once as a shared part. Each reload of that
 * feature raises IsActivatedChanged with no arguments, so listeners must read IsActivated again to
 * learn the new state.
 */
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using System;
using System.ComponentModel.Composition;
using Solvanex.Correction.Noise.ViewModel;

namespace Solvanex.Correction.Noise.Feature
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [ExportModuleType("PrimeFeature", typeof(IRestrictedFeature))]
    public class PrimeFeature : IPrimeFeature, ISharedModule
    {
        private readonly IOpticsProFeature opticsProFeature;

        [ImportingConstructor]
        public PrimeFeature(IOpticsProFeature opticsProFeature)
        {
            if (opticsProFeature == null)
                throw new ArgumentNullException("opticsProFeature");

            this.opticsProFeature = opticsProFeature;

            this.opticsProFeature.Reloaded += OnOpticsProFeatureReloaded;
        }

        public event Action IsActivatedChanged;

        public bool IsActivated
        {
            // True in demo mode whatever the edition, otherwise only for the Elite edition. For
            // example, a non-demo user on any other edition gets false.
            get { return opticsProFeature.IsDemo || opticsProFeature.Edition == Edition.Elite; }
        }

        private void OnOpticsProFeatureReloaded(IFeature feature)
        {
            // Every reload is forwarded, even one that leaves IsActivated unchanged.
            RaiseIsActivatedChanged();
        }

        private void RaiseIsActivatedChanged()
        {
            if (IsActivatedChanged!=null)
            {
                IsActivatedChanged();
            }
        }
    }
}
