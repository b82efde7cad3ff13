/*
 * Film strip filter that keeps items with IsNoiseRemovalHigh or IsNoiseRemovalDisabled set. It is
 * visible only while the injected PrimeFeature is activated; otherwise the base Filter rejects
 * every item. Its refresh path is IsNoiseRemovalHigh alone, so a change to IsNoiseRemovalDisabled
 * by itself does not trigger re-filtering through the collection view.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;

namespace LandeZa.OpticsPro.UI.FilmStrip {
    [DopItemFilter(5)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class HighFilter : DopItemFilterBase {
        private readonly IRestrictedFeature primeFeature;

        [ImportingConstructor]
        public HighFilter([Import("PrimeFeature")] IRestrictedFeature primeFeature) : base(Resources.IsoStandardFilter, "IsoStandardFilter", x => x.IsNoiseRemovalHigh) {
            if (primeFeature == null) {
                throw new ArgumentNullException(nameof(primeFeature));
            }
            this.primeFeature = primeFeature;
        }

        public override bool IsVisible => primeFeature.IsActivated;

        protected override bool DoFilter(DopItemViewModel itemViewModel) {
            return itemViewModel.IsNoiseRemovalHigh || itemViewModel.IsNoiseRemovalDisabled;
        }
    }
}
