using PelveNex.UI.PresetManager;
using System.Windows;
using PelveNex.Addin;
using PelveNex.LangManager;
using System.Windows.Controls;
using PelveNex.CorrectionEngine;
using PelveNex.Plugin;
using Microsoft.WindowsAPICodePack.Shell;
using PelveNex.Logger;

namespace PelveNex.UI.Viewing.Modes
{
    /// <summary>
    /// Image states of a preview-mode button: released, pressed and hovered.
    /// </summary>
    public enum PreviewModeImage
    {
        ImageReleased,
        ImagePressed,
        ImagesOver,
    }
}
