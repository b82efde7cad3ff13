// Test-only facade of WPF's IInputElement (see PresentationCore.csproj): a type name for Mono (098's
// palette views, IPaletteBase, and the preview tools' target, 033's IPreviewToolTarget, extend it).
namespace System.Windows
{
    public interface IInputElement
    {
    }
}
