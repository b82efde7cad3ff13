/*
 * A mask's shape geometry and its bounds, with a parameterless event when it changes.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Solvanex.Viewer.Interfaces
{
    public interface IMask
    {
        event Action Changed;

        Geometry Shape { get; }
        Rect Bounds { get; }
    }
}
