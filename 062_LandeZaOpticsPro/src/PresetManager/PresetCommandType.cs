/*
 * Lists the actions a preset manager command can carry, from creating presets and folders to
 * import, export and building a preset from current settings.
 */
using LandeZa.OpticsPro.UI;
using LandeZa.OpticsPro.UI.VisualPresets;
using Solvanex.UI.Commands;
using PostSharp.Patterns.Utilities;

namespace LandeZa.OpticsPro.PresetManager
{
    public enum PresetCommandType
    {
        NewPreset,
        NewFolder,
        Edit,
        Apply,
        Exit,
        Rename,
        Cancel,
        Save,
        Delete,
        Copy,
        Import,
        Export,
        CreateFromSettings
    }
}
