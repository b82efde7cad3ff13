using System;

namespace PelveNex.Interop.Shell
{
    /// <summary>
    /// Flags of SHGetFileInfo: what to get and how the item is given.
    /// </summary>
    [Flags]
    public enum SHGFI : uint
    {
        SMALLICON = 0x000000001,
        PIDL = 0x000000008,
        USEFILEATTRIBUTES = 0x000000010,
        ICON = 0x000000100,
        SYSICONINDEX = 0x000004000,
    }
}
