/*
 * Defines one shared MEF sorter part that hands DopItemSorterBase the lens menu label and a
 * selector reading Lens from each DopItemViewModel as its key.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    [DopItemSorterAttribute(9)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LensSorter : DopItemSorterBase
    {
        public LensSorter() : base(Resources.Lens_menu, (DopItemViewModel dopitem) => dopitem.Lens)
        {
        }
    }
}
