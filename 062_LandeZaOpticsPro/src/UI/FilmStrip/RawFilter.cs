/*
 * Defines a shared MEF filter part that keeps only the items whose IsRaw flag is true.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    [DopItemFilter(1)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RawFilter : DopItemFilterBase
    {
        public RawFilter() : base(Resources.FilterRAW, "RawFilter", (DopItemViewModel x) => x.IsRaw)
        {
        }

        protected override bool DoFilter(DopItemViewModel itemViewModel)
        {
            // This is the complement of RgbFilter's test, so every item passes exactly one of the
            // two filters.
            return itemViewModel.IsRaw;
        }
    }
}
