/*
 * Names the places a module install can be started from, each with a Description text for display.
 */
using PostSharp.Patterns.Model;
using System.ComponentModel;

namespace LandeZa.OpticsPro.OctopusClient
{
    public enum ModuleInstallOrigin
    {
        [Description("Undefined")]
        Undefined = 0,
        [Description("Upon upgrade")]
        Upgrade = 1,
        /// <summary>
        /// Members after Upgrade are numbered implicitly, so AutoWindow is 2 and Viewer is 7;
        /// inserting a member here renumbers every member after it.
        /// </summary>
        [Description("Auto download window")]
        AutoWindow,
        [Description("Module manager")]
        ModuleInstaller,
        [Description("Filmstrip")]
        FilmStrip,
        [Description("Image properties")]
        ImagePropertyWindow,
        [Description("Context menu")]
        ContextMenu,
        [Description("Viewer")]
        Viewer
    }
}
