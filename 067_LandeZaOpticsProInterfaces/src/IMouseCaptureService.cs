using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using System.Windows;

namespace LandeZa.OpticsPro.Interfaces
{
    /// <summary>
    /// Provides wrapping of the WPF mouse capture apparatus.
    /// </summary>
    [ExportModuleType]
    public interface IMouseCaptureService : ISharedModule
    {
        /// <summary>
        /// Creates a <see cref="IMouseCapture"/> that automatically calls <see cref="UIElement.CaptureMouse"/> on the specified
        /// element.
        /// </summary>
        /// <param name="element">The UI element to capture mouse input from.</param>
        /// <returns>A new <see cref="IMouseCapture"/> instance.</returns>
        IMouseCapture GetMouseCapture(UIElement element);

        /// <summary>
        /// Creates a <see cref="IMouseCapture"/> from the specified <see cref="RoutedEventArgs.Handled">handled event args</see>.
        /// </summary>
        /// <remarks>
        /// This version will not call <see cref="UIElement.CaptureMouse"/>.
        /// </remarks>
        /// <param name="e">The event args containing mouse capture state informations.</param>
        /// <returns>A new <see cref="IMouseCapture"/> instance.</returns>
        IMouseCapture GetMouseCapture(RoutedEventArgs e);
    }
}
