/*
 * Bit flags for viewer widgets; values combine with bitwise OR, and each widget is tested by its
 * own bit.
 */
using System;
using System.ComponentModel.Composition;

namespace Solvanex.Preview.Viewer
{
    [Flags]
    public enum WidgetsVisibility
    {
        None = 1 << 0,
        ImageInfoContainer = 1 << 1,
        HelpContainer = 1 << 2,
        ExifContent = 1 << 3,
        NavigatorContent = 1 << 4,
        BottomBarContainer = 1 << 5,

        /// <summary>
        /// Equals 8 | 16 | 32 = 56, leaving the image info and help bits unset.
        /// </summary>
        Default = ExifContent | NavigatorContent | BottomBarContainer,
    }
}
