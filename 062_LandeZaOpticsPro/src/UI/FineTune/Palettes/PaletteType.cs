/*
 * Single-bit palette kinds that can be combined in one value. Zero matches no member.
 */
using LandeZa.OpticsPro.Interfaces;
using System;
using System.Windows.Media.Animation;
using LandeZa.OpticsPro.UI.Modes_n_Tools.StdTools;
using PostSharp.Patterns.Utilities;

namespace LandeZa.OpticsPro.UI.FineTune.Palettes
{
    [Flags]
    public enum PaletteType
    {
        Tools = 0x01,
        Move = 0x02,
        Histo = 0x04,
        Exif = 0x08,
        Preset = 0x10,
        Correction = 0x20,
        Custom = 0x40
    }
}
