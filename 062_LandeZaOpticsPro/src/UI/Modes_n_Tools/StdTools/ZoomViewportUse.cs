/*
 * Flags choosing zoom, viewport, or both. ZoomAndViewport is 0x3, the two bits combined.
 */
using LandeZa.OpticsPro.Interfaces;
using PostSharp.Patterns.Utilities;
using System;
using System.Windows;

namespace LandeZa.OpticsPro.UI.Modes_n_Tools.StdTools
{
    [Flags]
    public enum ZoomViewportUse
    {
        Zoom = 0x1,
        Viewport = 0x2,
        ZoomAndViewport = Zoom | Viewport
    }
}
