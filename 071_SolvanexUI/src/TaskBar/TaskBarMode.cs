/*
 * Flags for the taskbar's auto-hide and always-on-top state bits.
 */
using System;

namespace Solvanex.UI.TaskBar
{
    [Flags]
    public enum TaskBarMode
    {
        None = 0x0,
        AutoHide = 0x1,
        AlwaysOnTop = 0x2,
    }
}
