/*
 * Defines one shared MEF sorter part that hands DopItemSorterBase the dimensions menu label and a
 * selector reading Dimensions from each DopItemViewModel as its key.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    [DopItemSorterAttribute(7)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DimensionSorter : DopItemSorterBase
    {
        public DimensionSorter() : base(Resources.Dimensions_menu, (DopItemViewModel dopitem) => dopitem.Dimensions)
        {
        }
    }
}
