/*
 * Adds an extension method on Log that returns one shared logger registered under the name
 * "DictionaryIO".
 */
using PelveNex.Logger;

namespace PelveNex.Logger.Extension
{
    public static class DictionaryIOLogExtension
    {
        /// <summary>
        /// Fetched from LoggerManager once, during static initialization, then reused by every
        /// call.
        /// </summary>
        private readonly static ILogger DictionaryIOLogger = LoggerManager.Instance.GetLogger("DictionaryIO");
        public static ILogger DictionaryIO(this Log logHelper)
        {
            return DictionaryIOLogger;
        }

    }
}
