/*
 * Lets any Log instance reach one shared logger for the "UI" category.
 */
using PelveNex.Logger;

namespace PelveNex.Logger.Extension {
    public static class UILogExtension {
        public static ILogger UI(this Log logHelper) {
            return uiLogger;
        }
        private static readonly string uiCategory = "UI";
        /// <summary>
        /// Static initializers run in textual order, so uiCategory must stay declared above this
        /// line.
        /// </summary>
        private static readonly ILogger uiLogger = PelveNex.Logger.LoggerManager.Instance.GetLogger(uiCategory);
    }
}
