// Test-only facade of WPF's Visibility (see PresentationCore.csproj): a type name for Mono (the
// program's saved workspaces hold the visibility of their dock sites and palettes).
namespace System.Windows
{
    public enum Visibility
    {
        Visible,
        Hidden,
        Collapsed
    }
}
