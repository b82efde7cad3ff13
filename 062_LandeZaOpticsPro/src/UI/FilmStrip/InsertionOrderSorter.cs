/*
 * Defines a shared MEF sorter part, labelled with the Unsorted text and keyed on InsertionOrder.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.Interfaces.Lists;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    /// <summary>
    /// Besides its number, the attribute passes true and the IDopProjectList type; NameSorter is
    /// the only other sorter here that is given true.
    /// </summary>
    [DopItemSorterAttribute(1, true, typeof(IDopProjectList))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class InsertionOrderSorter : DopItemSorterBase
    {
        public InsertionOrderSorter() : base(Resources.Unsorted, (DopItemViewModel dopitem) => dopitem.InsertionOrder)
        {
        }
    }
}
