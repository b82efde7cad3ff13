/*
 * Defines one shared MEF sorter part that hands DopItemSorterBase the Date label and a selector
 * reading ShotDate from each DopItemViewModel as its key.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    [DopItemSorterAttribute(6)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DateSorter : DopItemSorterBase
    {
        public DateSorter() : base(Resources.Date, (DopItemViewModel dopitem) => dopitem.ShotDate)
        {
        }
    }
}
