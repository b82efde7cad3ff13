// Test-only facade of WPF's Window (see PresentationFramework.csproj): a type name for Mono.
[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.Windows
{
    public class Window
    {
    }
}
