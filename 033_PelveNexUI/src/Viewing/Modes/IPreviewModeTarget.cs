/*
 * An input element that also reports its current PreviewMode.
 */
using System.Windows;

namespace PelveNex.UI.Viewing.Modes
{
    public interface IPreviewModeTarget : IInputElement
    {
        PreviewMode CurrentMode { get; }
    }
}
