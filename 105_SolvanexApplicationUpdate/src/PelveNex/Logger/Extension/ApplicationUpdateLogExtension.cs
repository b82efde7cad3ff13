namespace PelveNex.Logger.Extension
{
    /// <summary>
    /// Logger of the application update and of the update programs.
    /// </summary>
    public static class ApplicationUpdateLogExtension
    {
        private static readonly ILogger ApplicationUpdateLogger = LoggerManager.Instance.GetLogger("ApplicationUpdate");

        public static ILogger ApplicationUpdate(this Log logHelper)
        {
            return ApplicationUpdateLogger;
        }
    }
}
