// Test-only facade of WPF's Dock (see PresentationFramework.csproj): a type name for Mono (the
// program's saved workspaces hold the place of their dock sites).
namespace System.Windows.Controls
{
    public enum Dock
    {
        Left,
        Top,
        Right,
        Bottom
    }
}
