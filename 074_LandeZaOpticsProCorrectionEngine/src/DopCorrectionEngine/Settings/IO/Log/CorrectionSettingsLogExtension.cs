using PelveNex.Logger.Extension;
using PelveNex.Logger;

namespace DopCorrectionEngine.Settings.IO.Log
{
    /// <summary>
    /// Extension method to access directly to the logger
    /// </summary>
    public static class CorrectionSettingsLogExtension
    {
        /// <summary>
        /// The logger is fetched once when the type is first used and shared by every call of the
        /// extension method.
        /// </summary>
        private static readonly ILogger CorrectionSettingsLogger = LoggerManager.Instance.GetLogger("CorrectionSettings");

        /// <summary>
        /// LogHelper to LoggerPipeline
        /// </summary>
        /// <param name="logHelper">Log Helper</param>
        /// <returns>LoggerPipeline</returns>
        public static ILogger CorrectionSettings(this PelveNex.Logger.Extension.Log logHelper)
        {
            // The helper instance is ignored, so every call returns the same "CorrectionSettings"
            // logger.
            return CorrectionSettingsLogger;
        }
    }
}
