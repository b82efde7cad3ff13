// Test-only facade of WPF's InputGesture (see PresentationCore.csproj): a type name for Mono (the
// import plug-ins' header command descriptors name their gestures).
namespace System.Windows.Input
{
    public abstract class InputGesture
    {
    }
}
