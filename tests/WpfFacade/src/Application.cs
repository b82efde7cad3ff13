// Test-only facade of WPF's Application (see PresentationFramework.csproj): a type name for Mono
// (the crash handling service of 010 keeps the application in a field).

namespace System.Windows
{
    public class Application
    {
    }
}
