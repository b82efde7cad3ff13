// Test-only facade of WPF's FrameworkElement (see PresentationFramework.csproj): a type name for
// Mono (the cursors helper makes a cursor from an element).
namespace System.Windows
{
    public class FrameworkElement
    {
    }
}
