// Test-only facade of WPF's PixelFormat (see PresentationCore.csproj): a type name for Mono.

namespace System.Windows.Media
{
    public struct PixelFormat
    {
        public int BitsPerPixel { get { return 0; } }
    }
}
