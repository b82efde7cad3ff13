/*
 * Exposes one shared logger named "Metadata" as an extension method on the Log helper.
 */
using PelveNex.Logger;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.Metadata
{
    public static class MetadataLoggerExtension
    {
        private static readonly ILogger Metadatalogger = LoggerManager.Instance.GetLogger("Metadata");

        public static ILogger Metadata(this Log log)
        {
            return Metadatalogger;
        }
    }
}
