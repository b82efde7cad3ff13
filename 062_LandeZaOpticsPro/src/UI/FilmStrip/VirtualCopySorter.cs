/*
 * Sorts film strip items by VirtualCopyIndexToSort under the virtual-copy label, as a shared MEF
 * part with sorter attribute argument 12.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    [DopItemSorter(12)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class VirtualCopySorter : DopItemSorterBase
    {
        public VirtualCopySorter()
            : base(Resources.FilterVirtualCopyIndex, x => x.VirtualCopyIndexToSort)
        {
        }
    }
}
