namespace PelveNex.Logger.Extension
{
  /// <summary>
  /// Preview log extension methods
  /// </summary>
  public static class PreviewLogExtension
  {
    /// <summary>
    /// One logger named "Preview" is resolved once and shared by every call to the Preview
    /// extension.
    /// </summary>
    private static readonly ILogger previewLogger = LoggerManager.Instance.GetLogger("Preview");

    /// <summary>
    /// Gets the logger for the Preview functionnality
    /// </summary>
    /// <param name="log">log helper</param>
    /// <returns></returns>
    public static ILogger Preview(this Log log)
    {
      return previewLogger;
    }
  }

}
