namespace LandeZa.OpticsPro.Common.Globalization
{
    /// <summary>
    /// Fixed, non-localized names; constants, so analytics attributes can carry them.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Developer of the export plug-ins built into the program, reported with each export job.
        /// </summary>
        public const string ExportPlugin_Developer_Name = "LandeZa";
    }
}
