/*
 * Declares callback signatures for preview events: output ready at a scale, cancellation, and item
 * or size changes that pass old and new values.
 */
using System.Drawing;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Preview;

namespace PelveNex.UI.UI.Viewing
{
    public delegate void PreviewAvailableHandler(IMultiscaleOutput output, uint scale);
    public delegate void PreviewCancelledHandler();
    public delegate void PreviewItemChangedHandler(IDopItem oldItem, IDopItem newItem);
    public delegate void PreviewSizeChangedHandler(Size oldSize, Size newSize);
}
