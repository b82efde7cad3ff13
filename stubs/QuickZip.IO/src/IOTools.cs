// Stand-in for QuickZip.IO's IOTools (not served by NuGet): the parse names of the shell's virtual
// folders.
namespace System.IO
{
    public static class IOTools
    {
        /// <summary>The desktop, root of the shell's namespace.</summary>
        public const string IID_Desktop = "::{00021400-0000-0000-C000-000000000046}";
    }
}
