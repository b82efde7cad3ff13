/*
 * Adds a DopCompatibilityV6() extension on Log that returns a single logger named
 * "DopCompatibilityV6", created once when the class is first used.
 */
using PelveNex.Logger;

namespace PelveNex.Logger.Extension
{
    public static class DopCompatibilityV6LogExtension
    {
        private static readonly ILogger DopCompatibilityV6Logger = LoggerManager.Instance.GetLogger("DopCompatibilityV6");
        public static ILogger DopCompatibilityV6(this Log logHelper)
        {
            return DopCompatibilityV6Logger;
        }
    }
}
