/*
 * Returns the one shared DopUI logger through an extension on Log; the receiver itself is ignored.
 */
using PelveNex.Logger;

namespace Solvanex.UI.Log
{
    public static class DopUILogExtension
    {
        private static readonly ILogger DopUILogger = LoggerManager.Instance.GetLogger("DopUI");

        public static ILogger DopUI(this PelveNex.Logger.Extension.Log log)
        {
            return DopUILogger;
        }
    }
}
