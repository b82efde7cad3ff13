// Test-only facade of WPF's Color (see PresentationCore.csproj): a type name for Mono (the UI
// settings' viewer background colour).
namespace System.Windows.Media
{
    public struct Color
    {
    }
}
