using System.Windows;

namespace LandeZa.OpticsPro.Interfaces
{
    /// <summary>
    /// Occurs when the mouse is captured or released.
    /// </summary>
    /// <param name="hasCapture">true = the mouse is captured, false = it is released.</param>
    public delegate void MouseCaptureStateChanged(UIElement source, bool hasCapture);
}
