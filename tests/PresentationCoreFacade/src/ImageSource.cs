// Test-only facade of WPF's ImageSource (see PresentationCore.csproj): a type name for Mono.
namespace System.Windows.Media
{
    public abstract class ImageSource
    {
        // The cached thumbnails' memory size is read from these (no image here: 0).
        public virtual double Width { get { return 0; } }

        public virtual double Height { get { return 0; } }
    }
}
