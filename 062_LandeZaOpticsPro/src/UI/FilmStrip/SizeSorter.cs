/*
 * Defines one shared MEF sorter part that hands DopItemSorterBase the Size label and a selector
 * reading Size from each DopItemViewModel as its key.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    [DopItemSorterAttribute(5)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SizeSorter : DopItemSorterBase
    {
        public SizeSorter() : base(Resources.Size, (DopItemViewModel dopitem) => dopitem.Size)
        {
        }
    }
}
