// Test-only facade of WPF's Cursor (see PresentationCore.csproj): a type name for Mono (the cursors
// helper builds WPF cursors).
namespace System.Windows.Input
{
    public sealed class Cursor
    {
    }
}
