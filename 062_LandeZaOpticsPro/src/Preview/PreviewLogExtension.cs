/*
 * Adds Log.Preview(), which returns one logger named "Preview", created once and shared by every
 * caller.
 */
namespace LandeZa.OpticsPro.Preview
{
    using PelveNex.Logger;
    using PelveNex.Logger.Extension;

    public static class PreviewLogExtension
    {
        private static readonly ILogger previewLogger = LoggerManager.Instance.GetLogger("Preview");

        public static ILogger Preview(this Log log)
        {
            return previewLogger;
        }
    }
}
