namespace Solvanex.Export
{
    /// <summary>
    /// Names under which export objects and their payload values are sent to the analytics.
    /// </summary>
    internal static class AnalyticsObjectKeys
    {
        internal static class ExportJob
        {
            public const string ObjectKey = "Export";

            public const string PluginNameKey = "Plugin";
        }
    }
}
