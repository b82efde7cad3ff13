// Test-only facade of WPF's ListCollectionView (see PresentationFramework.csproj): a type name for
// Mono (075's external selections list hands its sorted view in a property).
namespace System.Windows.Data
{
    public class ListCollectionView
    {
    }
}
