/*
 * Names the UI entry points that can start an export, each labelled through a Description
 * attribute.
 */
using System.ComponentModel;

namespace Solvanex.Export.Interfaces
{
    public enum ExportMethod
    {
        /// <summary>
        /// Zero is the enum default, so an unset ExportMethod reads as Undefined.
        /// </summary>
        [Description("Undefined")]
        Undefined = 0,
        [Description("Keyboard shortcut")]
        Shortcut,
        [Description("Main menu")]
        MainMenu,
        [Description("Thumbnail context menu")]
        ThumbnailMenu,
        [Description("Viewer context menu")]
        ViewerMenu,
        [Description("Dropdown menu")]
        DropDownMenu,
        [Description("FilmStrip rapid button")]
        FilmStripMenu
    }
}
