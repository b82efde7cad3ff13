using System.Windows.Input;

namespace Solvanex.Viewer.Interfaces.Layers
{
    /// <summary>
    /// Mouse commands bound by the view for panning, zooming and double-click navigation.
    /// </summary>
    public interface INavigationLayerViewModel
    {
        /// <summary>
        /// Gets the MouseMove command.
        /// </summary>
        ICommand MouseMoveCommand { get; }

        /// <summary>
        /// Gets the MouseDown command.
        /// </summary>
        ICommand MouseDownCommand { get; }

        /// <summary>
        /// Gets the MouseUp command.
        /// </summary>
        ICommand MouseUpCommand { get; }

        /// <summary>
        /// Gets the MouseWheel command.
        /// </summary>
        ICommand MouseWheelCommand { get; }

        /// <summary>
        /// Gets the MouseDouble click command.
        /// </summary>
        ICommand MouseDoubleClickCommand { get; }
    }
}
