/*
 * Defines one shared MEF sorter part that hands DopItemSorterBase the camera-body menu label and a
 * selector reading CameraBody from each DopItemViewModel as its key.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    [DopItemSorterAttribute(8)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CameraSorter : DopItemSorterBase
    {
        public CameraSorter() : base(Resources.CameraBody_menu, (DopItemViewModel dopitem) => dopitem.CameraBody)
        {
        }
    }
}
