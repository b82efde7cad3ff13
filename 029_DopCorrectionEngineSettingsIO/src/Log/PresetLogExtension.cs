/*
 * Gives any Log helper a Preset() extension that returns one shared logger named "Preset", created
 * once per process.
 */
namespace DopCorrectionEngine.Settings.IO.Log
{
  using PelveNex.Logger;
  using PelveNex.Logger.Extension;

  public static class PresetLogExtension
  {
    public static ILogger Preset(this Log logHelper)
    {
      return PresetLogger;
    }

    private static readonly ILogger PresetLogger = PelveNex.Logger.LoggerManager.Instance.GetLogger("Preset");
  }
}
