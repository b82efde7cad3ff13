/*
 * Gives Log a Threading() extension that returns one shared logger for that category.
 */
namespace PelveNex.Logger.Extension
{
 public static class ThreadingLogExtension
 {
  public static ILogger Threading(
              this Log logHelper)
  {
   return ThreadingLogger;
  }
  #region Implementation
  private static readonly string threadingCategory = "Threading";
  /// <summary>
  /// Must stay below the category field, which static initialization assigns first.
  /// </summary>
  private static readonly ILogger ThreadingLogger = LoggerManager.Instance.GetLogger(threadingCategory);
  #endregion
 }
}
