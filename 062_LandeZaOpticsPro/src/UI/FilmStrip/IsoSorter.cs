/*
 * Sorts film strip items by their IsoSpeed property under the ISO-speed filter label, as a shared
 * MEF part with sorter attribute argument 11.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;

namespace LandeZa.OpticsPro.UI.FilmStrip
{    
    [DopItemSorter(11)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class IsoSorter : DopItemSorterBase
    {
        public IsoSorter()
            : base(Resources.FilterIsoSpeed, x => x.IsoSpeed)
        {
        }
    }
}
