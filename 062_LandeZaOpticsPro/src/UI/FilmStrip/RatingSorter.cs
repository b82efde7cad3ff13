/*
 * Defines one shared MEF sorter part that hands DopItemSorterBase the rating menu label and a
 * selector reading Rating from each RatingViewModel as its key.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    [DopItemSorterAttribute(10)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RatingSorter : DopItemSorterBase
    {
        public RatingSorter() : base(Resources.Rating_menu, (RatingViewModel rating) => rating.Rating)
        {
        }
    }
}
