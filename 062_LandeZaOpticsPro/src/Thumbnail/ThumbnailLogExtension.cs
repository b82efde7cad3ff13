/*
 * Extension method on Log that returns one shared "Thumbnail" logger, created when the class
 * initializes.
 */
using PelveNex.Logger;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.Thumbnail
{
    public static class ThumbnailLogExtension
    {
        private static ILogger thumbnailLogger = LoggerManager.Instance.GetLogger("Thumbnail");

        public static ILogger Thumbnail(this Log log)
        {
            return thumbnailLogger;
        }
    }
}
