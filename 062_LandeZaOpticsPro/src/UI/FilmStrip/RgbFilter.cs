/*
 * Defines a shared MEF filter part that keeps only the items whose IsRaw flag is false.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    [DopItemFilter(2)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RgbFilter : DopItemFilterBase
    {
        /// <summary>
        /// The selector reads IsRaw just as RawFilter's does; the inversion happens only in
        /// DoFilter.
        /// </summary>
        public RgbFilter() : base(Resources.FilterRGB, "RgbFilter", (DopItemViewModel x) => x.IsRaw)
        {
        }

        protected override bool DoFilter(DopItemViewModel itemViewModel)
        {
            return !itemViewModel.IsRaw;
        }
    }
}
