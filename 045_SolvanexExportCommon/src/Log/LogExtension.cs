/*
 * Adds an Export() extension to Log that returns a single shared "Export" logger, obtained once
 * from LoggerManager.
 */
using PelveNex.Logger;
using PelveNex.Logger.Extension;

namespace Solvanex.Export.Common.Log
{
    public static class LogExtension
    {
        public static ILogger Export(this PelveNex.Logger.Extension.Log log)
        {
            return Logger;
        }

        private static readonly ILogger Logger = LoggerManager.Instance.GetLogger("Export");
    }
}
