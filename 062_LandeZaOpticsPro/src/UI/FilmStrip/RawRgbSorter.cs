/*
 * Defines a shared MEF sorter part labelled with the raw/JPG menu text and keyed on the bool
 * IsRaw, so raw and non-raw items sort into two groups.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    [DopItemSorterAttribute(2)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RawRgbSorter : DopItemSorterBase
    {
        public RawRgbSorter() : base(Resources.RawJpg_menu, (DopItemViewModel dopitem) => dopitem.IsRaw)
        {
        }
    }
}
