// Test-only facade of WPF's UIElement, RoutedEventArgs and RoutedEvent (see PresentationCore.csproj):
// type names for Mono (the mouse capture service's signatures name them; the viewer's zoom requests
// take a RoutedEvent).
namespace System.Windows
{
    public class UIElement
    {
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public sealed class RoutedEvent
    {
    }
}
