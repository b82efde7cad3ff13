using PelveNex.Logger;
using PelveNex.Logger.Extension;

namespace Solvanex.Search
{
    /// <summary>
    /// Extenstion class that provides a logger that can be accessed with Log.Helper.Search()
    /// </summary>
    public static class SearchLogExtension
    {
        /// <summary>
        /// One logger instance is created when the class is first used and shared by every caller
        /// of Search().
        /// </summary>
        private static readonly ILogger SearchLogger = LoggerManager.Instance.GetLogger(nameof(Search));

        public static ILogger Search(this Log logHelper)
        {
            return SearchLogger;
        }
    }
}
