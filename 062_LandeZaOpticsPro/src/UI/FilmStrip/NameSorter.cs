/*
 * Defines a shared MEF sorter part keyed on each DopItemViewModel's Name; like
 * InsertionOrderSorter's, its attribute passes true after the number.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    [DopItemSorterAttribute(3, true)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class NameSorter : DopItemSorterBase
    {
        public NameSorter() : base(Resources.Name, (DopItemViewModel dopitem) => dopitem.Name)
        {
        }
    }
}
