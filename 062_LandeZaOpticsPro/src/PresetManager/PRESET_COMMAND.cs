/*
 * PRESET_COMMAND lists thirteen preset operations, with NewPreset as its default zero value, and
 * PresetAction holds only Delete and Rename.
 */
namespace LandeZa.OpticsPro.PresetManager
{
    public enum PRESET_COMMAND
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

    public enum PresetAction
    {
        Delete,
        Rename
    }
}
