namespace PelveNex.Logger.Extension
{
    /// <summary>
    /// Gives access to the DopCor logger
    /// </summary>
    public static class DopCorLogExtension
    {
        static readonly ILogger DopCorLogger = LoggerManager.Instance.GetLogger("DopCor");

        /// <summary>
        /// The extension parameter is ignored; every call returns the same "DopCor" logger.
        /// </summary>
        public static ILogger DopCor(this Log logHelper)
        {
            return DopCorLogger;
        }
    }
}
