// Test-only facade of WPF's UIElement and RoutedEventArgs (see PresentationCore.csproj): type names
// for Mono (the mouse capture service's signatures name them).
namespace System.Windows
{
    public class UIElement
    {
    }

    public class RoutedEventArgs : EventArgs
    {
    }
}
