/*
 * A layer that wraps another layer and exposes the wrapped one.
 */
namespace Solvanex.Viewer.Interfaces.Layers
{
    public interface IViewerLayerDecorator : IViewerLayer
    {
        IViewerLayer DecoratedLayer { get; }
    }
}
