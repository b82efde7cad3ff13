/*
 * Film strip filter that keeps items with IsNoiseRemovalPrime set and asks for re-evaluation when
 * that property changes. Like HighFilter, it depends on the injected PrimeFeature: while that
 * feature is not activated, the filter is hidden and rejects every item. BeginGroup is true here,
 * unlike the base default.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;

namespace LandeZa.OpticsPro.UI.FilmStrip {
    [DopItemFilter(4)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PrimeFilter : DopItemFilterBase {
        private readonly IRestrictedFeature primeFeature;

        [ImportingConstructor]
        public PrimeFilter([Import("PrimeFeature")] IRestrictedFeature primeFeature) : base(Resources.IsoUltraFilter, "IsoUltraFilter", x => x.IsNoiseRemovalPrime) {
            if (primeFeature == null) {
                throw new ArgumentNullException(nameof(primeFeature));
            }
            this.primeFeature = primeFeature;
        }

        public override bool BeginGroup => true;

        public override bool IsVisible => primeFeature.IsActivated;

        protected override bool DoFilter(DopItemViewModel itemViewModel) {
            return itemViewModel.IsNoiseRemovalPrime;
        }
    }
}
