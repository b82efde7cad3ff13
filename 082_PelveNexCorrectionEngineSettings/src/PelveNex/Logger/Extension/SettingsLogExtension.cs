/*
 * Gives every Log instance a Settings() extension returning one logger for the "Settings"
 * category, fetched once from LoggerManager.
 */
using PelveNex.Logger;

namespace PelveNex.Logger.Extension
{
    public static class SettingsLogExtension
    {
        private static readonly string settingsCategory = "Settings";
        private static readonly ILogger SettingsLogger = LoggerManager.Instance.GetLogger(settingsCategory);

        public static ILogger Settings(this Log logHelper)
        {
            return SettingsLogger;
        }
    }
}
