namespace PelveNex.Logger.Extension
{
    /// <summary>
    /// The logger is created once in the static initializer and shared by every caller.
    /// </summary>
    public static class DatabaseLogExtension
    {
        /// <summary>
        /// Logger for Database namespace
        /// </summary>
        private static readonly ILogger DatabaseLogger = LoggerManager.Instance.GetLogger("Database");

        /// <summary>
        /// Gets the database dedicated logger
        /// </summary>
        /// <param name="logHelper">Log extension parent object</param>
        /// <returns>Logger object</returns>
        public static ILogger Database(this Log logHelper)
        {
            // The Log argument is ignored; it only gives the extension-method syntax.
            return DatabaseLogger;
        }
    }
}
