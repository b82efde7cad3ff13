/*
 * Describes how a hosting window is sized and shown; a null size leaves that limit unspecified.
 */
using System.Windows;

namespace Solvanex.Export.Interfaces.Control
{
    public interface IWindowDescription
    {
        bool CanResize { get; }
        Size? DefaultSize { get; }
        Size? MaxSize { get; }
        Size? MinSize { get; }
        bool IsAnimated { get; }
    }
}
