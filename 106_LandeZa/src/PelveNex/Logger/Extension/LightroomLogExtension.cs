/*
 * Extends Log with Lightroom(), returning one logger for the "Lightroom" category, fetched once at
 * class initialization; the Log argument plays no part.
 */
using PelveNex.Logger;

namespace PelveNex.Logger.Extension
{
    public static class LightroomLogExtension
    {
        private static readonly string lightroomCategory = "Lightroom";
        private static readonly ILogger lightroomLogger = LoggerManager.Instance.GetLogger(lightroomCategory);

        public static ILogger Lightroom(this Log logHelper)
        {
            return lightroomLogger;
        }
    }
}
