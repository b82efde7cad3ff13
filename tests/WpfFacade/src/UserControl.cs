// Test-only facade of WPF's UserControl (see PresentationFramework.csproj): a type name for Mono (the
// correction plug-ins' views, which the program's histogram palette plug-in names).
namespace System.Windows.Controls
{
    public class UserControl : Control
    {
    }
}
