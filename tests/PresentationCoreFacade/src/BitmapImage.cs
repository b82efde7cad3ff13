// Test-only facade of WPF's BitmapImage (see PresentationCore.csproj): a type name for Mono (the
// program's film strip filters hold their icons as BitmapImage).
namespace System.Windows.Media.Imaging
{
    public sealed class BitmapImage : BitmapSource
    {
    }
}
