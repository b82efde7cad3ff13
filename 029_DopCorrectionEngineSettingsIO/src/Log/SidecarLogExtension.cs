/*
 * Gives any Log helper a Sidecar() extension that returns one shared logger named "Sidecar",
 * created once per process and used by the sidecar and preset code.
 */
namespace DopCorrectionEngine.Settings.IO.Log
{
  using PelveNex.Logger;
  using PelveNex.Logger.Extension;

  public static class SidecarLogExtension
  {
    public static ILogger Sidecar(this Log logHelper)
    {
      return SidecarLogger;
    }

    private static readonly ILogger SidecarLogger = PelveNex.Logger.LoggerManager.Instance.GetLogger("Sidecar");
  }
}
