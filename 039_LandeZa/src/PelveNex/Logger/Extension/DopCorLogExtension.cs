using System.Diagnostics.CodeAnalysis;
using PelveNex.Logger;

namespace PelveNex.Logger.Extension
{
  /// <summary>
  /// Add DopCor extension methods to LogHelper
  /// </summary>
  [SuppressMessage("Microsoft.Performance", "CA1806:DoNotIgnoreMethodResults")]
  public static class DopCorLogExtension
  {
    /// <summary>
    /// DopCor Logger
    /// </summary>
    private static readonly ILogger DopCorLogger = LoggerManager.Instance.GetLogger("DopCor");

    /// <summary>
    /// DopCor extension method on loghelper
    /// </summary>
    /// <param name="logHelper">The log helper.</param>
    /// <returns>A logger</returns>
    public static ILogger DopCor(this Log logHelper)
    {
      // Always returns the single "DopCor" logger, created once with the class. The Log argument
      // only carries the extension method.
      return DopCorLogger;
    }
  }
}
