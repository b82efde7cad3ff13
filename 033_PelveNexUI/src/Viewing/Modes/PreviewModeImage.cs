/*
 * Enumerates three image states for a preview mode: released, pressed and over.
 */
using System.Windows;
using System.Windows.Controls;
using PelveNex.CorrectionEngine;
using PelveNex.Logger;

namespace PelveNex.UI.Viewing.Modes
{
    public enum PreviewModeImage
    {
        ImageReleased,
        ImagePressed,
        ImagesOver,
    }
}
