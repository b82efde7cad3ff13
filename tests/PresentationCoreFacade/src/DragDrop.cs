// Test-only facade of WPF's drag-and-drop types (see PresentationCore.csproj): type names for Mono
// (063's projects list names DragEventArgs in its drag and drop commands, and 067's drop data hands
// an IDataObject, read through GetData).
namespace System.Windows
{
    public class DragEventArgs : RoutedEventArgs
    {
    }

    public interface IDataObject
    {
        object GetData(Type format);
    }
}
