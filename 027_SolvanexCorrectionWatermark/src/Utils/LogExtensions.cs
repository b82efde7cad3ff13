/*
 * Gives the Log type a Watermark extension method that returns one logger named "Watermark",
 * created once when the class is first used.
 */
using PelveNex.Logger;
using PelveNex.Logger.Extension;

namespace Solvanex.Correction.Watermark.Utils
{
    internal static class LogExtensions
    {
        private static readonly ILogger Logger = LoggerManager.Instance.GetLogger("Watermark");

        public static ILogger Watermark(this Log log)
        {
            return Logger;
        }
    }
}
