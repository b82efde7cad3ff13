/*
 * Gives logging code a shared "VisualPreset" logger through an extension method on Log.
 */
using PelveNex.Logger;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.UI.VisualPresets
{
    public static class VisualPresetLogExtension
    {
        static readonly ILogger logger = LoggerManager.Instance.GetLogger("VisualPreset");

        public static ILogger VisualPreset(this Log log)
        {
            return logger;
        }
    }
}
