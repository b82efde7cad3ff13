/*
 * Gives all callers one logger named "Flickr", created when the class is first initialized and
 * reached as Log.Helper.Flickr().
 */
namespace FlickrExport.Utils
{
    using System.Diagnostics.CodeAnalysis;

    using PelveNex.Logger;
    using PelveNex.Logger.Extension;

    [ExcludeFromCodeCoverage]
    internal static class LogExtensions
    {
        private static readonly ILogger logger = LoggerManager.Instance.GetLogger("Flickr");

        /// <summary>
        /// The log argument only allows extension-method syntax and is never read.
        /// </summary>
        public static ILogger Flickr(this Log log)
        {
            return logger;
        }
    }
}
