// Test-only facade of WPF's ImageSource (see PresentationCore.csproj): a type name for Mono.
namespace System.Windows.Media
{
    public abstract class ImageSource
    {
    }
}
