/*
 * Defines one shared MEF sorter part that hands DopItemSorterBase the Extension label and a
 * selector reading Extension from each DopItemViewModel as its key.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    [DopItemSorterAttribute(4)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ExtensionSorter : DopItemSorterBase
    {
        public ExtensionSorter() : base(Resources.Extension, (DopItemViewModel dopitem) => dopitem.Extension)
        {
        }
    }
}
