/*
 * A named viewer layer with a settable order and visibility, a control and input bindings, plus an
 * event that passes the layer whose visibility changed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Solvanex.Viewer.Interfaces.Layers
{
    public interface IViewerLayer
    {
        event Action<IViewerLayer> VisibilityChanged;

        int Order { get; set; }

        string Name { get; }

        bool IsVisible { get; set; }

        FrameworkElement Control { get; }

        IEnumerable<InputBinding> InputBindings { get; }
    }
}
