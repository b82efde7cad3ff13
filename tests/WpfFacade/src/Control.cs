// Test-only facade of WPF's Control (see PresentationFramework.csproj): a type name for Mono (the
// import plug-ins' View, which 055's manager and the plug-ins' tests load).
namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
    }
}
