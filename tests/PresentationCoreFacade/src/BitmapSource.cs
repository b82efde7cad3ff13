// Test-only facade of WPF's BitmapSource (see PresentationCore.csproj): a type name for Mono.
[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : ImageSource
    {
        public virtual PixelFormat Format { get { return default(PixelFormat); } }
    }
}
