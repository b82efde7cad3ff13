/*
 * Enum of display-area overlay kinds; its only member, InfoCorrection, has underlying value zero.
 */
using PelveNex.Logger;
using PelveNex.PropertySources;
using PelveNex.UI.UI.ZoomManager;
using PelveNex.UI.Viewing.Modes;
using PelveNex.UI.Viewing.Tools;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PelveNex.UI.UI.Viewing.Display
{
    public enum DisplayAreaOverlays
    {
        InfoCorrection,
    }
}
