// Test-only facade of WPF's IInputElement (see PresentationCore.csproj): a type name for Mono (the
// preview tools' target, 033's IPreviewToolTarget, derives from it).
namespace System.Windows
{
    public interface IInputElement
    {
    }
}
