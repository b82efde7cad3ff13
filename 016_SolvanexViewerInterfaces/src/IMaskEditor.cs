/*
 * Read-only state of a mask editor: the mask, its handles, the image and viewport bounding boxes,
 * an orientation flag and a template selector.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Solvanex.Viewer.Interfaces
{
    public interface IMaskEditor
    {
        IEnumerable<IMaskHandle> Handles { get; }
        Rect ImageBoundingBox { get; }
        bool IsVertical { get; }
        IMask Mask { get; }
        Rect ViewportBoundingBox { get; }
        DataTemplateSelector TemplateSelector { get; }
    }
}
