/*
 * Names the place in the UI where a reset of image settings was requested. Each Description gives
 * a readable label for that origin.
 */
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;
using PelveNex.Extensibility;
using Solvanex.UI.Commands;
using PostSharp.Patterns.Diagnostics;
using System.ComponentModel;
namespace LandeZa.OpticsPro.UI.Commands.ImageCommands
{
    public enum ResetSettingsOrigin
    {
        [Description("Button")]
        Button,
        [Description("Filmstrip context menu")]
        Filmstrip,
        [Description("Image menu")]
        ImageMenu,
        [Description("Keyboard shortcut")]
        Shortcut,
        [Description("Viewer context menu")]
        Viewer
    }
}
