// Test-only facade of WPF's ColorContext (see PresentationCore.csproj): a type name for Mono (the
// program's cached thumbnails and previews keep the colour context of their stored images).
namespace System.Windows.Media
{
    public class ColorContext
    {
    }
}
