namespace PelveNex
{
    /// <summary>
    /// Folder names the programs share under the user's and the machine's data folders.
    /// </summary>
    public static class PelveNexPaths
    {
        /// <summary>
        /// The company folder under the application data folders (e.g. the older release's
        /// modules in LocalApplicationData\LandeZa Labs\LandeZaModules).
        /// </summary>
        public const string LANDEZALabsDir = "LandeZa Labs";
    }
}
